using System;
using System.Collections.Generic;

namespace Beltevio.StApiDotNET
{
    internal partial class CCallback : IDisposable
    {
        #region member variables
        private CallbackEventHandler callbackEvent = null;
        private object[] m_Param = null;
        private unsafe Native.CallbackHelper* callbackHelper;
        private IntPtr m_Handle;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor of CCallback() object
        /// </summary>
        /// <param name="handle">Existing IStRegisterCallback object</param>
        public unsafe CCallback(IntPtr handle)
        {
            m_Handle = handle;
            // m_Handle is set before this check. A null handle still throws, so no instance is
            // ever returned with a null handle.
            if (handle.ToPointer() == null)
            {
                throw (new InvalidCastException("The given handle is not a valid IStRegisterCallback object"));
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Raises a event
        /// </summary>
        /// <param name="paramBase">Event parameter</param>
        public void Raise(IStCallbackParamBase paramBase)
        {
            // Subscribers always receive the m_Param array as it stood when Raise read it, even if
            // it is null.
            object[] param = m_Param;
            // With no subscribers, Raise does nothing and does not throw.
            if (callbackEvent != null)    //Do we have subscribers?
            {
                callbackEvent(paramBase, param);
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Getter method of Handle property
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return m_Handle;
            }
        }
        #endregion

        #region event
        /// <summary>
        /// The event is private, so subscriptions can only be added inside this class. The
        /// accessors write callbackEvent, which is the field Raise reads. Removing a delegate that
        /// was never added leaves the list unchanged.
        /// </summary>
        private event CallbackEventHandler Updated
        {
            add
            {
                callbackEvent = (CallbackEventHandler)System.Delegate.Combine(callbackEvent, value); ;
            }
            remove
            {
                callbackEvent = (CallbackEventHandler)System.Delegate.Remove(callbackEvent, value); ;
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// dispose method
        /// </summary>
        protected unsafe virtual void Dispose(bool disposing)
        {
            // Only one branch runs per call. The explicit Dispose path calls
            // DisposeManagedResources and then ReleaseNativeResources. The finalizer path calls
            // only ReleaseNativeResources.
            if (disposing)
            {
                // this is the disposing case, where the user explicitly called
                // dispose to dispose of native resources even if there are
                // managed object references.
                DisposeManagedResources();
                ReleaseNativeResources();
            }
            else
            {
                // this is the finalizer case, where the Finalize method calls dispose
                // passing false for disposing because the managed objects have likely
                // already been reclaimedf for garbage.
                ReleaseNativeResources();
            }
        }

        /// <summary>
        /// This calls Dispose(true) first and only then suppresses finalization. If Dispose(true)
        /// throws, the finalizer stays registered.
        /// </summary>
        public void Dispose()
        {
            // dispose of native resources
            Dispose(true);

            // effective C#, Item 26, supress finalization since this class has
            // overloaded the Dispose() method to take care of all resource
            // deleallocation
            GC.SuppressFinalize(this);
        }
        #endregion
    }
};
