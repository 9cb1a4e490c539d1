/*
 * Handles reports for the robot-vacuum clean-mode cluster on top of the shared mode-base class.
 * SupportedModes lists are parsed into label and mode pairs, added through TryAddMode, and
 * published with UpdateModes. CurrentMode, StartUpMode and OnMode are shifted up by one before
 * they are stored and displayed. Null data and other attribute ids are ignored.
 */
using System;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;
using Zenvatix.SimplSharp.Matter.Clusters.ModeBase;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.RvcCleanMode
{
    /// <summary>
    /// RVC clean cluster logic
    /// </summary>
    public class SimplRvcCleanModeCluster : SimplModeBaseCluster, IDataProcessor
    {
        public SimplRvcCleanModeCluster()
        {
            this.Cluster = Cluster.RobotVacuumCleanMode;
        }

        /// <summary>
        /// Handle incoming subscription data
        /// </summary>
        /// <param name="attribute">attribute</param>
        /// <param name="data">data</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // The cast happens before the null check. It only reinterprets the number, so it
            // cannot fail.
            var modeAttribute = (ModeBaseAttribute)attribute;

            if(data is null)
            {
                return;
            }
            switch (modeAttribute)
            {
                case ModeBaseAttribute.SupportedModes:
                    ProcessSupportedModes(data);
                    break;
                case ModeBaseAttribute.CurrentMode:
                    // The device value is shifted by one, so raw 0 is stored as 1. The byte cast
                    // wraps raw 255 to 0, because 256 does not fit in a byte.
                    CurrentMode = (byte)(data.ConvertToUint()+1);
                    UpdateUshortDisplay(this.CurrentModeDisplay, CurrentMode);
                    break;
                case ModeBaseAttribute.StartUpMode:
                    StartUpMode = (byte)(data.ConvertToUint()+1);
                    UpdateUshortDisplay(this.StartUpModeDisplay, StartUpMode);
                    break;
                case ModeBaseAttribute.OnMode:
                    OnMode = (byte)(data.ConvertToUint()+1);
                    UpdateUshortDisplay(this.OnModeDisplay, OnMode);
                    break;
                default:
                    break;
            }
        }

        #region Private Methods

        /// <summary>
        /// Parse the supported modes and update the mode list
        /// </summary>
        /// <param name="data"></param>
        private void ProcessSupportedModes(ATlvElement data)
        {
            try
            {
                // Only a container can hold a mode list. Anything else is logged and leaves the
                // current modes untouched.
                if (!(data is ATlvContainer container))
                {
                    Logger.Error("Matter/SimplRvcCleanModeCluster", "ProcessSupportedModes", $"Null supported modes received");
                    return;
                }

                // The explicit loop type casts each child. A child that is not a container throws,
                // the catch below handles it, modes added earlier remain, and UpdateModes is
                // skipped.
                foreach (ATlvContainer modeModeElementContainer in container.Children)
                {
                    // Tag 0 holds the label and tag 1 the mode number. The mode number is kept
                    // raw, without the +1 applied to CurrentMode.
                    var label = modeModeElementContainer.GetTlvElement(0).ConvertToString();
                    var mode = (byte)modeModeElementContainer.GetTlvElement(1).ConvertToUshort();

                    TryAddMode(label, mode);
                }

                // UpdateModes runs once, only after every entry has been parsed.
                UpdateModes();
            }
            catch (Exception ex)
            {
                Logger.Error("Matter/SimplRvcCleanModeCluster",nameof(ProcessSupportedModes),$"Error parsing supportedModes - {ex}");
            }
        }
        #endregion Private Methods
    }
}
