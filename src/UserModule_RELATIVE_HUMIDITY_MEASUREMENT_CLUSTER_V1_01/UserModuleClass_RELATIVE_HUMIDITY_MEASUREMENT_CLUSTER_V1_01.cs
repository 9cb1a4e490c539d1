/*
 * Forwards humidity readings from a SimplHumidityCluster to four analog outputs.
 * LogosSplusInitialize builds the outputs and the two ushort parameters and registers each under
 * its index constant. LogosSimplSharpInitialize creates the cluster. FunctionMain needs all of
 * these in place: it points the cluster's four display delegates at the ON handlers, waits for
 * program initialization, and then calls Initialise with the device and endpoint parameters. From
 * then on, each handler copies the value it receives onto its own output.
 */
using System;
using Crestron.Logos.SplusObjects;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.RelativeHumidityMeasurement;

namespace UserModule_RELATIVE_HUMIDITY_MEASUREMENT_CLUSTER_V1_01
{
    public partial class UserModuleClass_RELATIVE_HUMIDITY_MEASUREMENT_CLUSTER_V1_01 : Crestron.Logos.SplusObjects.SplusObject
    {
        /*******************************************************************************************
          Outputs and Parameters
        *******************************************************************************************/
        private const uint MEASUREDVALUE_FB__POUND____AnalogSerialOutput__ = 0;
        private const uint MINMEASUREDVALUE_FB__POUND____AnalogSerialOutput__ = 1;
        private const uint MAXMEASUREDVALUE_FB__POUND____AnalogSerialOutput__ = 2;
        private const uint TOLERANCE_FB__POUND____AnalogSerialOutput__ = 3;
        /// <summary>
        /// The parameter keys 10 and 11 are kept apart from the output keys 0 to 3, and each
        /// constant is used as one list key in LogosSplusInitialize.
        /// </summary>
        private const uint DEVICEID__Parameter__ = 10;
        private const uint ENDPOINTID__Parameter__ = 11;

        /// <summary>
        /// These outputs are null until LogosSplusInitialize assigns them, and every handler below
        /// writes to one of them without a null check.
        /// </summary>
        private AnalogOutput MEASUREDVALUE_FB__POUND__;
        private AnalogOutput MINMEASUREDVALUE_FB__POUND__;
        private AnalogOutput MAXMEASUREDVALUE_FB__POUND__;
        private AnalogOutput TOLERANCE_FB__POUND__;
        /// <summary>
        /// These values are read only once, in FunctionMain, after initialization has finished.
        /// </summary>
        private UShortParameter DEVICEID;
        private UShortParameter ENDPOINTID;

        /*******************************************************************************************
          Declare Simpl# class instances
        *******************************************************************************************/
        private SimplHumidityCluster G_CLUSTER;

        /// <summary>
        /// The SplusNVRAM type declares no members, so this holder stores no values.
        /// </summary>
        private SplusNVRAM _SplusNVRAM;

        /*******************************************************************************************
          Functions
        *******************************************************************************************/

        public void ONMEASUREDVALUE(ushort MEASUREDVALUE)
        {
            // MeasuredDisplay calls this method, which copies the value unchanged to output 0; for
            // example, 4500 in means 4500 out. ObjectFinallyHandler runs even if the write throws.
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 98;
                MEASUREDVALUE_FB__POUND__.Value = MEASUREDVALUE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONMINMEASUREDVALUE(ushort MINMEASUREDVALUE)
        {
            // This is the same pattern for the minimum value, which goes to output 1.
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 103;
                MINMEASUREDVALUE_FB__POUND__.Value = MINMEASUREDVALUE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONMAXMEASUREDVALUE(ushort MAXMEASUREDVALUE)
        {
            // This is the same pattern for the maximum value, which goes to output 2.
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 108;
                MAXMEASUREDVALUE_FB__POUND__.Value = MAXMEASUREDVALUE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONTOLERANCE(ushort TOLERANCE)
        {
            // This is the same pattern for the tolerance, which goes to output 3.
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 113;
                TOLERANCE_FB__POUND__.Value = TOLERANCE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public override object FunctionMain(object __obj__)
        {
            try
            {
                try
                {
                    // The four handlers are attached before Initialise is called, so they are
                    // already in place when the cluster is started with its IDs.
                    SplusExecutionContext context = SplusFunctionMainStartCode();
                    context.SourceCodeLine = 124;
                    G_CLUSTER.MeasuredDisplay = new IntDisplayDelegate(ONMEASUREDVALUE);
                    context.SourceCodeLine = 125;
                    G_CLUSTER.MinMeasuredDisplay = new IntDisplayDelegate(ONMINMEASUREDVALUE);
                    context.SourceCodeLine = 126;
                    G_CLUSTER.MaxMeasuredDisplay = new IntDisplayDelegate(ONMAXMEASUREDVALUE);
                    context.SourceCodeLine = 127;
                    G_CLUSTER.ToleranceDisplay = new IntDisplayDelegate(ONTOLERANCE);

                    // Wait for the program to completely initialize
                    context.SourceCodeLine = 129;
                    // This waits for initialization to complete so that DEVICEID and ENDPOINTID
                    // hold their values when the next line reads them.
                    WaitForInitializationComplete();
                    context.SourceCodeLine = 130;
                    G_CLUSTER.Initialise(DEVICEID.Value, ENDPOINTID.Value);
                }
                catch (Exception ex)
                {
                    // An exception from attaching the handlers, from waiting or from Initialise
                    // goes to ObjectCatchHandler instead of leaving FunctionMain, and __obj__ is
                    // returned either way.
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler();
            }
            return __obj__;
        }

        public override void LogosSplusInitialize()
        {
            // The NVRAM holder is created first but is assigned to the base NVRAM property only
            // after PopulateCustomAttributeList has run on it.
            _SplusNVRAM = new SplusNVRAM(this);

            // Each output is built with its index and added to m_AnalogOutputList under that same
            // index, which ties constant 0 to the measured value, 1 to the minimum, 2 to the
            // maximum and 3 to the tolerance.
            MEASUREDVALUE_FB__POUND__ = new AnalogOutput(MEASUREDVALUE_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(MEASUREDVALUE_FB__POUND____AnalogSerialOutput__, MEASUREDVALUE_FB__POUND__);

            MINMEASUREDVALUE_FB__POUND__ = new AnalogOutput(MINMEASUREDVALUE_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(MINMEASUREDVALUE_FB__POUND____AnalogSerialOutput__, MINMEASUREDVALUE_FB__POUND__);

            MAXMEASUREDVALUE_FB__POUND__ = new AnalogOutput(MAXMEASUREDVALUE_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(MAXMEASUREDVALUE_FB__POUND____AnalogSerialOutput__, MAXMEASUREDVALUE_FB__POUND__);

            TOLERANCE_FB__POUND__ = new AnalogOutput(TOLERANCE_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(TOLERANCE_FB__POUND____AnalogSerialOutput__, TOLERANCE_FB__POUND__);

            // Both parameters are registered in m_ParameterList in the same way, under keys 10 and
            // 11.
            DEVICEID = new UShortParameter(DEVICEID__Parameter__, this);
            m_ParameterList.Add(DEVICEID__Parameter__, DEVICEID);

            ENDPOINTID = new UShortParameter(ENDPOINTID__Parameter__, this);
            m_ParameterList.Add(ENDPOINTID__Parameter__, ENDPOINTID);

            _SplusNVRAM.PopulateCustomAttributeList(true);
            NVRAM = _SplusNVRAM;
        }

        public override void LogosSimplSharpInitialize()
        {
            // This is the only place G_CLUSTER is assigned, and FunctionMain uses it right away
            // without checking for null.
            G_CLUSTER = new SimplHumidityCluster();
        }

        /// <summary>
        /// The constructor only passes its arguments to the base class, while the outputs,
        /// parameters and cluster are created in the two initialize overrides.
        /// </summary>
        public UserModuleClass_RELATIVE_HUMIDITY_MEASUREMENT_CLUSTER_V1_01(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
            : base(InstanceName, ReferenceID, nEncodingType)
        {
        }

        /*******************************************************************************************
          Structure Definitions
        *******************************************************************************************/
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
            /// <summary>
            /// The structure has no fields, so constructing it only links it to its caller through
            /// the base constructor.
            /// </summary>
            public SplusNVRAM(SplusObject __caller__) : base(__caller__)
            {
            }
        }
    }
}
