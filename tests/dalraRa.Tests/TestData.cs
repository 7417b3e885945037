using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using Xunit;

namespace dalraRa.Tests
{
    /// <summary>Input and readings shared by the test classes.</summary>
    internal static class TestData
    {
        /// <summary>
        /// Fields of a test shapefile: FID, Shape of the given type (projected, meters) and a text
        /// ID field.
        /// </summary>
        public static IFieldsEdit ShapefileFields(esriGeometryType geometryType, string idField)
        {
            IFieldsEdit fields = new FieldsClass();
            IFieldEdit oid = new FieldClass();
            oid.Name_2 = "FID";
            oid.Type_2 = esriFieldType.esriFieldTypeOID;
            fields.AddField(oid);
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            geometryDef.GeometryType_2 = geometryType;
            geometryDef.SpatialReference_2 = new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem(3857);
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            IFieldEdit id = new FieldClass();
            id.Name_2 = idField;
            id.Type_2 = esriFieldType.esriFieldTypeString;
            id.Length_2 = 20;
            fields.AddField(id);
            return fields;
        }

        public static List<IFeature> Features(IFeatureClass featureClass)
        {
            List<IFeature> features = new List<IFeature>();
            IFeatureCursor cursor = featureClass.Search(null, false);
            for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
                features.Add(feature);
            return features;
        }

        /// <summary>The farthest vertex of the shape from (x, y).</summary>
        public static double MaxDistance(IGeometry shape, double x, double y)
        {
            IPointCollection points = (IPointCollection)shape;
            double max = 0;
            for (int i = 0; i < points.PointCount; i++)
            {
                IPoint point = points.get_Point(i);
                max = Math.Max(max, Math.Sqrt((point.X - x) * (point.X - x) + (point.Y - y) * (point.Y - y)));
            }
            return max;
        }

        /// <summary>The control of the wizard's current page (a light-weight page's real page).</summary>
        public static Control CurrentPage(BAManagedWizardImpl wizard)
        {
            return (Control)(wizard.CurrentPage is BaseWizardPage.LightWeightPageDelegate
                ? ((BaseWizardPage.LightWeightPageDelegate)wizard.CurrentPage).RealPageInstance
                : wizard.CurrentPage);
        }

        /// <summary>The control of that name on the wizard's current page.</summary>
        public static Control FindControl(BAManagedWizardImpl wizard, string name)
        {
            Control[] found = CurrentPage(wizard).Controls.Find(name, true);
            Assert.NotEmpty(found);
            return found[0];
        }

        public static void SetText(BAManagedWizardImpl wizard, string name, string text)
        {
            FindControl(wizard, name).Text = text;
        }

        /// <summary>The page shows the message and Next keeps the wizard on it.</summary>
        public static void AssertNextRefused(BAManagedWizardImpl wizard, string message)
        {
            IBA9WizardPage page = wizard.CurrentPage;
            Assert.Equal(message, FindControl(wizard, "lblMessage").Text);
            Assert.False(wizard.Next());
            Assert.Same(page, wizard.CurrentPage);
        }

        /// <summary>The text of a message box (Mono keeps it in a private field), else the form's title.</summary>
        public static string MessageText(Form form)
        {
            System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return text == null ? form.Text : (string)text.GetValue(form);
        }

        /// <summary>Runs the action; every message box it shows is read and closed. Returns the texts.</summary>
        public static List<string> CatchMessages(Action action)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        texts.Add(MessageText(form));
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        /// <summary>
        /// A report viewer that "opens" files by writing their paths into opened.txt, set as the
        /// user's report viewer; returns that file.
        /// </summary>
        public static string InstallReportViewer(string folder)
        {
            string log = System.IO.Path.Combine(folder, "opened.txt");
            string script = System.IO.Path.Combine(folder, "viewer.sh");
            System.IO.File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> '" + log + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + script + "'").WaitForExit();
            BARegistryUtilities.SetGlobalProperty("ReportViewer", script);
            return log;
        }

        /// <summary>What the report viewer was given (it runs on its own: waits up to 5 s for it).</summary>
        public static string OpenedReports(string log)
        {
            for (int i = 0; i < 50 && !System.IO.File.Exists(log); i++)
                System.Threading.Thread.Sleep(100);
            return System.IO.File.ReadAllText(log);
        }

        /// <summary>
        /// The user's settings (HKEY_CURRENT_USER\Software: the global properties, the window's shortcuts) as
        /// they were when made; Dispose puts them back. A test class that changes settings makes one with each
        /// test and disposes of it last.
        /// </summary>
        public sealed class UserSettings : IDisposable
        {
            private readonly Dictionary<string, Dictionary<string, object>> m_saved = Read();

            public void Dispose()
            {
                foreach (string path in Read().Keys.Where(k => !m_saved.ContainsKey(k)).OrderBy(k => k.Length))
                    Registry.CurrentUser.DeleteSubKeyTree(path, false);
                foreach (KeyValuePair<string, Dictionary<string, object>> saved in m_saved)
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(saved.Key))
                    {
                        foreach (string name in key.GetValueNames().Where(n => !saved.Value.ContainsKey(n)))
                            key.DeleteValue(name);
                        foreach (KeyValuePair<string, object> value in saved.Value)
                            key.SetValue(value.Key, value.Value);
                    }
            }

            /// <summary>Each key under Software (by path) with its values.</summary>
            private static Dictionary<string, Dictionary<string, object>> Read()
            {
                var keys = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
                var paths = new Stack<string>(new[] { "Software" });
                while (paths.Count > 0)
                {
                    string path = paths.Pop();
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                    {
                        if (key == null)
                            continue;
                        keys[path] = key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
                        foreach (string name in key.GetSubKeyNames())
                            paths.Push(path + "\\" + name);
                    }
                }
                return keys;
            }
        }
    }
}
