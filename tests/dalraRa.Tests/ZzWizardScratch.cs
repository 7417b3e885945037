using System;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using Xunit;
using Xunit.Abstractions;

namespace dalraRa.Tests
{
    public class ZzWizardScratch
    {
        private readonly ITestOutputHelper o;
        public ZzWizardScratch(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Categories()
        {
            var cs = new CategoryServer();
            var a = cs.GetAllOptions(ba9CategoryType.TradeArea);
            o.WriteLine("TA: " + a.Count);
            for (int i = 0; i < a.Count; i++) o.WriteLine("   " + a.get_Element(i).GetType().FullName);
            var k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"CLSID\{" + typeof(dalraRa.TradeArea.SimpleRingsComponent).GUID + @"}\Implemented Categories");
            o.WriteLine("key " + (k == null ? "null" : string.Join(",", k.GetSubKeyNames())));
        }
    }
}
