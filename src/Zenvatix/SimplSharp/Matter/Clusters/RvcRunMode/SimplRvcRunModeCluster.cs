using System;
using System.Linq;

using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

using Zenvatix.SimplSharp.Matter.Clusters.ModeBase;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.RvcRunMode
{
    /// <summary>
    /// Handles the robot vacuum run mode cluster: reads the supported modes and exposes the
    /// current, start-up and on modes as one-based values.
    /// </summary>
    public class SimplRvcRunModeCluster : SimplModeBaseCluster, IDataProcessor
    {
        public SimplRvcRunModeCluster()
        {
            Cluster = Cluster.RobotVacuumRunMode;
        }

        //======================================================================================================================
        // Data Processing

        /// <summary>
        /// Called when a change to a subscribed attribute is received from the device or when the
        /// subscribed attribute is read manually.
        /// Process the data and write to the relevant outputs.
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="data"></param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            var attr = (ModeBaseAttribute)attribute;
            if (data == null) return;

            switch (attr)
            {
                case ModeBaseAttribute.SupportedModes:
                    {
                        ProcessSupportedModes(data);
                        break;
                    }
                case ModeBaseAttribute.CurrentMode:
                    {
                        // Matter mode values count from zero, and the outputs count from one, so
                        // mode 0 is shown as 1. A value of 255 wraps to 0 when cast to byte.
                        CurrentMode = (byte)(TlvConverter.ConvertToUint(data) + 1); // Zero-based in Matter, so add 1 for the sim
                        UpdateUshortDisplay(CurrentModeDisplay, (ushort)CurrentMode);

                        break;
                    }
                case ModeBaseAttribute.StartUpMode:
                    {
                        StartUpMode = (byte)(TlvConverter.ConvertToUint(data) + 1);  // Zero-based in Matter, so add 1 for the sim
                        UpdateUshortDisplay(StartUpModeDisplay, (ushort)StartUpMode);

                        break;
                    }
                case ModeBaseAttribute.OnMode:
                    {
                        OnMode = (byte)(TlvConverter.ConvertToUint(data) + 1);  // Zero-based in Matter, so add 1 for the sim
                        UpdateUshortDisplay(OnModeDisplay, (ushort)OnMode);

                        break;
                    }
            }
        }

        /// <summary>
        /// Processes the Supported Modes list.
        /// </summary>
        /// <param name="modesData"></param>
        private void ProcessSupportedModes(ATlvElement modesData)
        {
            try
            {
                // Each item in the list has two entries - name, mode
                foreach (var entry in ((ATlvContainer)modesData).Children)
                {
                    var container = (ATlvContainer)entry;
                    var name = TlvConverter.ConvertToString(container.GetTlvElement(0));
                    var mode = (byte)TlvConverter.ConvertToUshort(container.GetTlvElement(1));

                    // Modes are added through TryAddMode, so an entry that is already stored is
                    // not added a second time.
                    TryAddMode(name, mode);
                }
                // The outputs are refreshed once, after every entry has been added.
                UpdateModes();
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/SimplRvcRunModeCluster", "ProcessSupportedModes", $"Error parsing supportedModes - {ex.ToString()}");
            }
        }
        //======================================================================================================================

    }
}
