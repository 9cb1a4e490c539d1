/*
 * Maps robot-vacuum operational-state attribute reports onto display outputs and sends the GoHome
 * command. Attribute updates enter through ProcessData(ushort, ATlvElement), which dispatches by
 * attribute id, stores each value through the base class setters and then pushes it to a display.
 * GoHomeAsync sends the command through the base SendCommandAsync and passes the returned frame to
 * ProcessData(MessageFrame, string). That method decodes the invoke response and shows a "command
 * - result" text plus a numeric result code. Decoding errors are logged rather than rethrown.
 */
using System;
using System.Text;

using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.OperationalState;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.RvcOperationalState
{
    public class SimplRvcOperationalStateCluster : ASimplOperationalStateCluster, IDataProcessor
    {
        public SimplRvcOperationalStateCluster()
        {
            Cluster = Cluster.RobotVacuumOperationalState;
        }

        /// <summary>
        /// Used both as the command label passed to SendCommandAsync and as the prefix of the text
        /// shown by ShowResult, e.g. "Go Home - Failure".
        /// </summary>
        static string _COMMAND_NAME_GoHome = "Go Home";

        /// <summary>
        /// Initiates the GoHome command
        /// </summary>
        public async void GoHomeAsync()
        {
            // The frame is null when no response came back, and ProcessData
            // reports that case as a failure.
            var frame = await SendCommandAsync((byte)OperationalStateCommand.GoHome, ControlStructure, _COMMAND_NAME_GoHome);

            ProcessData(frame, _COMMAND_NAME_GoHome);
        }

        //======================================================================================================================
        // Data Processing

        public void ProcessData(ushort attribute, ATlvElement data)
        {
            var attr = (OperationalStateAttribute)attribute;

            // A null value leaves every stored value and display unchanged.
            if (data == null) return;

            switch (attr)
            {
                case OperationalStateAttribute.PhaseList:
                    {
                        ProcessPhaseList(data);
                        break;
                    }
                case OperationalStateAttribute.CurrentPhase:
                    {
                        // Convert the current phase value into the corresponding phase string from the list
                        var phaseIndex = TlvConverter.ConvertToUshort(data);
                        // The phase starts as "Unknown" and is replaced only when the index is
                        // below the Length checked here. With a length of 3, index 3 keeps
                        // "Unknown" and index 2 picks the third entry.
                        SetCurrentPhase("Unknown");
                        if (GetDeviceContext().Length > phaseIndex)
                        {
                            SetCurrentPhase(GetDeviceContext()[phaseIndex]);
                        }
                        UpdateStringDisplay(CurrentPhaseDisplay, GetCurrentPhase());
                        break;
                    }
                case OperationalStateAttribute.CountdownTime:
                    {
                        // The ulong is narrowed to 16 bits, so a value of 70000 is stored as 4464
                        // (70000 - 65536).
                        SetCountdownTime((ushort)TlvConverter.ConvertToUlong(data));
                        UpdateUshortDisplay(CountdownTimeDisplay, GetCountdownTime());
                        break;
                    }
                case OperationalStateAttribute.OperationalState:
                    {
                        // Only the low 8 bits of the converted value are kept as the state byte.
                        SetOperationalState((byte)TlvConverter.ConvertToUshort(data));
                        UpdateUshortDisplay(OperationalStateDisplay, (ushort)GetOperationalState());
                        break;
                    }
                case OperationalStateAttribute.OperationalError:
                    {
                        ProcessOperationalError(data);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the first element of the error structure as the error state id. If the element is
        /// not a container or the read throws, the error is logged as a warning and the display is
        /// not updated.
        /// </summary>
        private void ProcessOperationalError(ATlvElement e)
        {
            try
            {
                var container = (ATlvContainer)e;
                var errStateId = (byte)TlvConverter.ConvertToUshort(container.GetTlvElement(0));
                UpdateUshortDisplay(OperationalErrorDisplay, (ushort)errStateId);
            }
            catch (Exception ex)
            {
                Logger.Warning("Matter/SimplRvcOperationalStateCluster", "ProcessOperationalError", $"Error processing operational error - {ex}");
            }
        }

        //======================================================================================================================
        /// <summary>
        /// Processes the response received from the device when invoking a command
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="command"></param>
        internal override void ProcessData(MessageFrame frame, string command)
        {
            var sbDisplay = new StringBuilder(command + " - ");
            // With no response frame, the text shows the Failure status, and the command display
            // gets the UnsupportedCommand code.
            if (frame == null)
            {
                sbDisplay.Append(StatusCode.Failure);

                ShowResult(sbDisplay.ToString());
                UpdateUshortDisplay(CommandEnumDisplay, (ushort)OperationalErrorCode.UnsupportedCommand);
                return;
            }

            // Process the response received for the command
            try
            {
                OperationalErrorCode commandResult;

                // Decodes the invoke response using the device context's R2iKey and the device's
                // NodeId.
                var responseData = new Zenvatix.Matter.Core.Utilities.MessageFrames.InvokeRequestResponse(frame, ((ASimplCluster)this).GetDeviceContext().EncryptionKeys.R2iKey, true, true, ((ASimplCluster)this).GetDeviceContext().GetDevice().NodeId).GetResponseValue();
                // A container carries a command-specific result whose first element is the result
                // code. Any other element is read as a plain status, which is shown and then
                // followed by UnableToCompleteOperation.
                if (responseData is ATlvContainer tlvContainer)
                {
                    commandResult = (OperationalErrorCode)TlvConverter.ConvertToUshort(tlvContainer.GetTlvElement(0));
                    sbDisplay.Append(commandResult);
                }
                else
                {
                    _ = TlvConverter.ConvertToUshort(responseData);
                    commandResult = OperationalErrorCode.UnableToCompleteOperation;
                    sbDisplay.Append((StatusCode)TlvConverter.ConvertToUshort(responseData));
                    sbDisplay.Append(" - ");
                    sbDisplay.Append(commandResult);
                }

                ShowResult(sbDisplay.ToString());
                UpdateUshortDisplay(CommandEnumDisplay, (ushort)commandResult);
            }
            catch (Exception ex)
            {
                // Any exception here is logged only, so neither ShowResult nor the command display
                // changes for this response.
                Logger.Error("Matter/SimplRvcOperationalStateCluster", "ProcessOperationalCommandResponse", $"Error processing response for {command} - {ex}");
            }
        }
    }
}
