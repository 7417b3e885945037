/*
 * ArcMap command that opens the scenario player window. When GlobalProperties.EnableScenarios is
 * false, reading Name or Caption throws NotImplementedException.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;

namespace dalraRa.BAExtension.ScenarioPlayer
{
    /// <summary>
    /// Opens ScenarioPlayer.
    /// </summary>
    [Guid("C56F9F52-8EEA-4ac7-880F-3DF42CD5EE9B")]
    [ComVisible(true)]
    public class ShowPlayerCommand : BaseCommand
    {
        public override void OnClick()
        {
            // Runs on the clicking thread, whose dispatcher ShowAsync hands to the player for
            // running scenario actions.
            PlayerWindow.ShowAsync();
        }

        protected override BAInterfaces.IBA9Component MainComponent
        {
            get { return null; }
        }

        public override string Name
        {
            get
            {
                CheckEnableScenarios();
                return "ShowPlayerCommand";
            }
        }

        public override string Caption
        {
            get
            {
                CheckEnableScenarios();
                return dalraRa.BAExtension.res.localization.IDS_PLAYBACK_SCENARIO;
            }
        }

        void CheckEnableScenarios()
        {
            if (!GlobalProperties.EnableScenarios)
                throw new NotImplementedException();
        }
    }
}
