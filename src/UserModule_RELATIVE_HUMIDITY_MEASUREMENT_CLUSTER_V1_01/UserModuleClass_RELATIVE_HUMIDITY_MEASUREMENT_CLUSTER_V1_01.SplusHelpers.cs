/*
 * Wraps Crestron's CEvent and CMutex so that their boolean results come back as int 1 or 0. IsNull
 * follows the same 1-or-0 rule for a null check. One static critical section is shared by every
 * instance of the class.
 */
using Crestron.SimplSharp;

namespace UserModule_RELATIVE_HUMIDITY_MEASUREMENT_CLUSTER_V1_01
{
    public partial class UserModuleClass_RELATIVE_HUMIDITY_MEASUREMENT_CLUSTER_V1_01 : Crestron.Logos.SplusObjects.SplusObject
    {
        /// <summary>
        /// Because this is static, a single lock object serves all module instances, not one lock
        /// per instance.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ){ return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
             public void Close() { base.Close(); }
             public void ReleaseMutex() { base.ReleaseMutex(); }
             public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
         public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
    }
}
