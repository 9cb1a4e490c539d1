/*
 * Keeps the state of an operational-state cluster: a list of available phase names, the current
 * phase, a countdown time and a state byte, each behind internal getters and setters. Phase names
 * arrive as TLV through ProcessPhaseList and are added without duplicates. Pause, Stop, Start and
 * Resume each await SendCommandAsync with the shared ControlStructure, then pass the response
 * frame and the command's name to the abstract ProcessData that subclasses supply. The command
 * methods are async void, so callers cannot await them or learn when the response has been
 * handled.
 */
using System;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;

namespace Zenvatix.SimplSharp.Matter.Clusters.OperationalState
{
    /// <summary>
    /// OperationalState cluster base class
    /// </summary>
    public abstract class ASimplOperationalStateCluster : ASimplCluster
    {
        private string[] avaliablePhase;
        private string currentPhase;
        private ushort countdownTime;
        private byte operationalState;

        /// <summary>
        /// The new modifier hides any inherited GetDeviceContext. It returns the stored phase array
        /// itself, so a caller holding it sees the same array until SetPhases replaces it.
        /// </summary>
        internal new string[] GetDeviceContext()
        {
            return this.avaliablePhase;
        }
        internal void SetPhases(string[] phases)
        {
            this.avaliablePhase = phases;
        }
        internal string GetCurrentPhase()
        {
            return this.currentPhase;
        }
        internal void SetCurrentPhase(string phase)
        {
            this.currentPhase = phase;
        }
        internal ushort GetCountdownTime()
        {
            return this.countdownTime;
        }
        internal void SetCountdownTime(ushort time)
        {
            this.countdownTime = time;
        }
        internal byte GetOperationalState()
        {
            return this.operationalState;
        }
        internal void SetOperationalState(byte state)
        {
            this.operationalState = state;
        }

        public IntDisplayDelegate OperationalStateDisplay { get; set; }
        public IntDisplayDelegate OperationalErrorDisplay { get; set; }
        public StringDisplayDelegate CurrentPhaseDisplay { get; set; }
        public IntDisplayDelegate CountdownTimeDisplay { get; set; }

        /// <summary>
        /// Starting with an empty array means Contains and Append in ProcessPhaseList never run
        /// against a null list.
        /// </summary>
        public ASimplOperationalStateCluster()
        {
            this.SetPhases(new string[0]);
        }
        private static string StartCommand = "Start";
        private static string ResumeCommand = "Resume";
        /// <summary>
        ///  Process available phases
        /// </summary>
        /// <param name="data"></param>
        internal void ProcessPhaseList(ATlvElement data)
        {
            try
            {
                if (data is ATlvContainer container)
                {
                    foreach (var item in container.Children)
                    {
                        // Append builds a new sequence, so each new phase replaces the whole
                        // array. Example: with phases ["Wash"] and children "Wash" and "Rinse",
                        // "Wash" is skipped and the array becomes ["Wash","Rinse"].
                        var phase = item.ConvertToString();
                        if (!this.GetDeviceContext().Contains(phase))
                        {
                            this.SetPhases(this.GetDeviceContext().Append(phase).ToArray());
                        }
                    }
                }
                else if (data is ATlvPrimitive<string>)
                {
                    // A single string primitive counts as a one-phase list. Any other element type
                    // is ignored and leaves the phases unchanged.
                    var phase = data.ConvertToString();
                    if (!this.GetDeviceContext().Contains(phase))
                    {
                        this.SetPhases(this.GetDeviceContext().Append(phase).ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // If a conversion throws partway through a container, the phases added before the
                // failure stay in the list.
                Logger.Error("Matter/SimplOperationalStateCluster", nameof(ProcessPhaseList), $"Error processing phase list - {ex}");
            }
        }

        /// <summary>
        /// Pause current operation
        /// </summary>
        public async void PauseAsync()
        {
            // The name "Pause" goes both to SendCommandAsync and to ProcessData, so the subclass
            // can tell which command the response belongs to.
            var response = await this.SendCommandAsync((byte)OperationalStateCommand.Pause, ControlStructure, "Pause");
            this.ProcessData(response, "Pause");
        }

        /// <summary>
        /// Subclasses read the command response frame here. The commandName argument matches the
        /// label that was sent with the command.
        /// </summary>
        internal abstract void ProcessData(MessageFrame frame, string commandName);

        /// <summary>
        /// Stop
        /// </summary>
        public async void StopAsync()
        {
            var response = await this.SendCommandAsync((byte)OperationalStateCommand.Stop, ControlStructure, "Stop");
            this.ProcessData(response, "Stop");

        }

        /// <summary>
        /// Start 
        /// </summary>
        public async void StartAsync()
        {
            var response = await this.SendCommandAsync((byte)OperationalStateCommand.Start, ControlStructure, StartCommand);
            this.ProcessData(response, StartCommand);
        }

        /// <summary>
        /// Resume
        /// </summary>
        public async void ResumeAsync()
        {
            var response = await this.SendCommandAsync((byte)OperationalStateCommand.Resume, ControlStructure, ResumeCommand);
            this.ProcessData(response, ResumeCommand);
        }
    }
} 
