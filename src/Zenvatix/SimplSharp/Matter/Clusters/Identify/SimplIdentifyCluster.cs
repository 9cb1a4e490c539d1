/*
 * Keeps a local copy of a device's Identify attributes and sends the cluster's two commands.
 * Attribute reports arrive through ProcessData, which caches the decoded value and passes it to
 * whichever display delegate is set. Each command method builds a TLV structure of context-tagged
 * fields, sends it through the base class and passes the response to ProcessCommandResult.
 */
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.Identify;

public class SimplIdentifyCluster : ASimplCluster, IDataProcessor
{
    private IntDisplayDelegate identifyTimeDisplay;
    private IntDisplayDelegate identifyTypeDisplay;
    private ushort identifyTime;
    private IdentifyType identifyType;

    public SimplIdentifyCluster()
    {
        Cluster = Cluster.Identify;
    }

    public IntDisplayDelegate IdentifyTimeDisplay
    {
        get => identifyTimeDisplay;
        set => identifyTimeDisplay = value;
    }

    public IntDisplayDelegate IdentifyTypeDisplay
    {
        get => identifyTypeDisplay;
        set => identifyTypeDisplay = value;
    }

    public void ProcessData(ushort attribute, ATlvElement data)
    {
        var identifyAttribute = (IdentifyAttribute)attribute;

        // Null data ends the call before any cache or display changes. Attributes not matched in
        // the switch are also ignored.
        if(data == null)
        {
            return;
        }

        switch (identifyAttribute)
        {
            case IdentifyAttribute.IdentifyTime:
                identifyTime = data.ConvertToUshort();
                UpdateUshortDisplay(IdentifyTimeDisplay, identifyTime);
                break;

            case IdentifyAttribute.IdentifyType:
                // The decoded value is cut to its low 8 bits before it becomes an IdentifyType, so
                // a reported 0x0102 is stored as 0x02.
                identifyType = (IdentifyType)(byte)data.ConvertToUshort();
                UpdateIntDisplay(IdentifyTypeDisplay, (int)(byte)identifyType);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Because this is async void, callers cannot await the send, and the outcome is seen only
    /// through ProcessCommandResult. The cached identifyTime field is not changed here; the
    /// argument shadows it and is sent as field 0.
    /// </summary>
    public async void IdentifyCommandAsync(ushort identifyTime)
    {
        var response = await SendCommandAsync((byte)IdentifyCommand.Identify, new TlvStructure(
            new TlvTag(TagControl.ContextSpecific, 1))
        {
            Children =
            {
                new TlvUnsignedInteger(identifyTime, new TlvTag(TagControl.ContextSpecific, 0)),
            }
        }, "Identify");

        ProcessCommandResult("Identify", response);
    }

    public async void TriggerEffectCommandAsync(ushort effectId)
    {
        // effectId is cut to one byte before encoding, and field 1, the effect variant, is always
        // sent as 0.
        var response = await SendCommandAsync((byte)IdentifyCommand.TriggerEffect, new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children =
                {
                    new TlvUnsignedInteger((byte)effectId, new TlvTag(TagControl.ContextSpecific, 0)),
                    //Effect variant
                    new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 1)),
                }
            }, "Trigger with Effect");

        ProcessCommandResult("Trigger with Effect", response);
    }
}
