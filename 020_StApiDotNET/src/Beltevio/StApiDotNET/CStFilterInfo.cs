/*
 * Wraps a native IStFilterInfo pointer passed in as an IntPtr so it can be used through the
 * managed IStFilterInfo interface, and refuses a null handle by throwing InvalidCastException
 * during construction.
 */
using System;

namespace Beltevio.StApiDotNET
{
    internal class CStFilterInfo : IStFilterInfo
    {
        #region member variables
        private unsafe StApi.IStFilterInfo* m_pIStFilterInfo;
        #endregion

        #region constructor
        public unsafe CStFilterInfo(IntPtr handle)
        {
            StApi.IStFilterInfo* castedHandle = (StApi.IStFilterInfo*)handle.ToPointer();
            m_pIStFilterInfo = castedHandle;
            if (castedHandle == null)
            {
                throw (new InvalidCastException("The given handle is not a valid IStFilterInfo object"));
            }
        }
        #endregion
    }
};
