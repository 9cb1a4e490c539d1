/*
 * Mirrors a Matter Service Area cluster onto SIMPL outputs and sends its area commands. Attribute
 * reports come into ProcessData, which caches the current area and estimated end time and pushes
 * each through a 16-bit display delegate. It also rebuilds the supported-area table from each
 * SupportedAreas list and replays it to SupportedAreaDisplay. AddArea, RemoveArea and ClearAreas
 * gather a set of area ids that SelectAreasAsync later encodes into one SelectAreas command, while
 * SkipAreaAsync sends a single id. After each send, the reply frame is decoded and its status is
 * shown as one result line.
 */
using System;
using System.Collections.Concurrent;
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.Matter.Shared;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.ServiceArea;

/// <summary>
/// Both dictionaries are ConcurrentDictionary instances, so each single add, remove or clear on
/// them is atomic with respect to the others.
/// </summary>
public class SimplServiceAreaCluster : ASimplCluster, IDataProcessor
{

    #region Private Fields

    private uint _currentArea;
    private ulong _estimatedEndTime;
    /// <summary>
    /// Maps area id to location name. It is refilled from each SupportedAreas report and read only
    /// by DisplaySupportedAreas.
    /// </summary>
    private ConcurrentDictionary<uint, string> _supportedAreas = new ConcurrentDictionary<uint, string>();

    /// <summary>
    /// Works as a set of area ids picked from the panel; only the keys are read, and
    /// SelectAreasAsync sends them in the dictionary's enumeration order.
    /// </summary>
    private ConcurrentDictionary<ushort, byte> _selectedAreas = new ConcurrentDictionary<ushort, byte>();

    #endregion

    #region Constructors

    public SimplServiceAreaCluster()
    {
        Cluster = Cluster.ServiceArea;
    }

    #endregion

    #region Public Properties

    public IntDisplayDelegate CurrentAreaDisplay { get; set; }

    public IntDisplayDelegate EstimatedEndTimeDisplay { get; set; }

    public AreaDisplayDelegate SupportedAreaDisplay { get; set; }

    #endregion

    #region Public Methods

    public void ProcessData(ushort attribute, ATlvElement data)
    {

        // Attribute numbers that match no case below fall through the switch and are ignored.
        var serviceAreaAttribute = (ServiceAreaAttribute)attribute;
        // A null payload leaves every cached value and display as it was.
        if (data == null)
        {
            return;
        }


        switch (serviceAreaAttribute)
        {
            case ServiceAreaAttribute.SupportedAreas:
                ProcessSupportedAreas(data);
                break;

            case ServiceAreaAttribute.CurrentArea:
                // The value is converted as 16-bit although the field is 32-bit, so the display
                // cast below loses nothing.
                _currentArea = TlvConverter.ConvertToUshort(data);
                UpdateUshortDisplay(CurrentAreaDisplay, (ushort)_currentArea);
                break;

            case ServiceAreaAttribute.EstimatedEndTime:
                // EstimatedEndTime is kept whole (epoch seconds); the panel's 16-bit output shows
                // its low 16 bits.
                _estimatedEndTime = TlvConverter.ConvertToUint(data);
                UpdateUshortDisplay(EstimatedEndTimeDisplay, (ushort)_estimatedEndTime);
                break;

        }
    }

    private void ProcessSupportedAreas(ATlvElement element)
    {
        try
        {
            // A report that is not a container is logged, and the areas from the previous report
            // stay in place.
            if (element is not ATlvContainer container)
            {
                Logger.Warning("Matter/SimplServiceAreaCluster", "ProcessSupportedAreas", "No supported areas received");
                return;
            }

            // Each report holds the whole list, so it replaces the areas of the one before. Any
            // child that lacks the expected nesting throws, and the catch below then drops the
            // whole report. Areas added before that child stay in the dictionary but are not
            // displayed.
            _supportedAreas.Clear();
            foreach (var child in container.Children)
            {
                var childContainer = child as ATlvContainer;

                // Each list entry is a structure read by context tag: 0 is the area id, 1 the map
                // id and 2 the area-info structure. Tag 0 of area-info holds the location info,
                // and tag 0 of that holds the name.
                var areaId = TlvConverter.ConvertToUint(childContainer.GetTlvElement(0));
                var mapId = TlvConverter.ConvertToUint(childContainer.GetTlvElement(1));
                var areaInfo = childContainer.GetTlvElement(2) as ATlvContainer;
                var locationInfo = areaInfo.GetTlvElement(0) as ATlvContainer;
                var name = TlvConverter.ConvertToString(locationInfo.GetTlvElement(0));

                // TryAdd keeps the first name when an id repeats within one report.
                _supportedAreas.TryAdd(areaId, name);

            }

            DisplaySupportedAreas();
        }
        catch (Exception e)
        {
            Logger.Error("Matter/SimplServiceAreaCluster", "ProcessSupportedAreas",
                $"Error processing supported areas - {e}");
        }

    }

    /// <summary>
    /// For each area, calls SupportedAreaDisplay with the name, a 0-based running index and the id
    /// cut to 16 bits. For example, ids 7 and 70000 enumerated in that order give (name, 0, 7) and
    /// (name, 1, 4464). ConcurrentDictionary does not tie enumeration order to insertion order.
    /// </summary>
    private void DisplaySupportedAreas()
    {
        int i = 0;

        foreach (var supportedArea in _supportedAreas)
        {
            SupportedAreaDisplay?.Invoke(supportedArea.Value, (ushort)i, (ushort)supportedArea.Key);

            i++;
        }
    }

    public async void SelectAreasAsync()
    {
        // With nothing selected, no command is sent and no result line is shown.
        if (_selectedAreas.Count == 0)
        {
            Logger.Warning("Matter/SimplServiceAreaCluster", "SelectAreasAsync", "No areas selected");
            return;
        }

        // The areas go into an array under context tag 0 with anonymous elements, so selected 3
        // and 5 give [3, 5]. The array is wrapped in the command-fields structure tagged context
        // 1.
        var tlvAreas = new TlvArray(new TlvTag(TagControl.ContextSpecific, 0));

        foreach (var selectedArea in _selectedAreas.Keys)
        {
            tlvAreas.Add(new TlvUnsignedInteger(selectedArea, new TlvTag(TagControl.Anonymous, 0)));
        }
        
        var container = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
        container.Children.Add(tlvAreas);

        // Awaited so the reply is handled on completion; the handler turns a null frame into a
        // Failure line.
        var messageFrame = await SendCommandAsync((byte)Command.SelectAreas, container, "Select Areas");

        // The selection set is not cleared after sending, so the same areas go out again on the
        // next call until RemoveArea or ClearAreas changes them.
        HandleResponseToSelectAreasAsync(messageFrame);
    }

    public async void SkipAreaAsync(ushort area)
    {
        var container = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
        // Same command-fields layout as SelectAreas, but with one area under context tag 0 instead
        // of an array.
        container.Children.Add(new TlvUnsignedInteger(area, new TlvTag(TagControl.ContextSpecific, 0)));

        var messageFrame = await SendCommandAsync((byte)Command.SkipArea, container, "Skip Area");

        HandleResponseToSkipAreaAsync(messageFrame);

    }

    public void AddArea(ushort area)
    {
        // TryAdd makes a repeated add of one id a no-op; the byte value is never read in this
        // class.
        _selectedAreas.TryAdd(area, 0x00);
    }

    public void RemoveArea(ushort area)
    {
        // Removing an id that is not selected does nothing.
        _selectedAreas.TryRemove(area, out _);
    }

    public void ClearAreas()
    {
        _selectedAreas.Clear();
    }

    #endregion

    #region Private Methods

    private void HandleResponseToSkipAreaAsync(MessageFrame messageFrame)
    {
        // Remains Failure when there is no frame or when decoding throws, so the panel
        // always gets a result line.
        StatusCode skipAreaStatus = StatusCode.Failure;

        if (messageFrame == null)
        {
            ShowResult($"Skip Area - {skipAreaStatus}");
            return;
        }

        try
        {
            // The reply is decoded with the R2I key and node id taken from the device context. Any
            // exception here is caught below and leaves the result at Failure.
            var invokeResponse = new InvokeRequestResponse(
                    messageFrame,
                    GetDeviceContext().EncryptionKeys.R2iKey, true, true, GetDeviceContext().GetDevice().NodeId);

            var response = TlvConverter.ConvertToUshort(invokeResponse.GetResponseValue());

            // Values 0 to 3 are named through a cluster-specific enum and shown at once. A larger
            // value is cast to StatusCode and prints as its member name, or as the number if
            // StatusCode has no such member.
            if (response <= 3)
            {
                ShowResult($"Skip Area - {(SelectAreasStatus)response}");
                return;
            }

            skipAreaStatus = (StatusCode)response;

        }
        catch (Exception e)
        {
            Logger.Warning("Matter/SimplServiceAreaCluster", "CheckSkipAreaCommand", $"Error Checking Command : {e.Message}");
        }

        ShowResult($"Skip Area - {skipAreaStatus}");
    }

    private void HandleResponseToSelectAreasAsync(MessageFrame messageFrame)
    {
        // Follows the skip handler: the result stays Failure on a null frame or on any exception
        // while decoding.
        StatusCode selectAreaStatus = StatusCode.Failure;

        if (messageFrame == null)
        {
            ShowResult($"Select Area - {selectAreaStatus}");
            return;
        }

        try
        {
            var invokeResponse = new InvokeRequestResponse(
                    messageFrame,
                    GetDeviceContext().EncryptionKeys.R2iKey, true, true, GetDeviceContext().GetDevice().NodeId);

            var response = TlvConverter.ConvertToUshort(invokeResponse.GetResponseValue());

            // Here values 0 to 3 are named through AreaStatus rather than the enum the skip
            // handler uses.
            if (response <= 3)
            {
                ShowResult($"Select Area - {(AreaStatus)response}");
                return;
            }

            selectAreaStatus = (StatusCode)response;

        }
        catch (Exception e)
        {
            Logger.Warning("Matter/SimplServiceAreaCluster", "CheckSelectAreaCommand", $"Error Checking Command : {e.Message}");
        }

        ShowResult($"Select Area - {selectAreaStatus}");

    }

    #endregion

}
