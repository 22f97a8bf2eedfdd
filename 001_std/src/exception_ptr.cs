/*
 * Provides a 16-byte native-layout exception_ptr whose copy and destroy calls go through Module1
 * helpers. It also provides an error check that turns any KglResult other than SUCCESS into a
 * KglResultException, and two disposable wrappers over unmanaged memory. UnicodeStringMarshaler
 * copies a managed string into unmanaged UTF-16 memory, writes a char pointer to it into the
 * caller's slot, and frees it on Dispose. The caller's pointer is therefore usable only until
 * Dispose runs.
 */
using System;
using System.Xml.Schema;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
namespace std {
	/// <summary>
	/// Size = 16 makes the struct occupy 16 bytes even though its only declared field is one 8-byte
	/// long.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	internal unsafe struct exception_ptr
	{
		[SpecialName]
		public unsafe static void CopyExceptionPtr(exception_ptr* A_0, exception_ptr* A_1)
		{
			Module1.__ExceptionPtrCopy(A_0, A_1);
		}

		[SpecialName]
		public unsafe static void DestroyExceptionPtr(exception_ptr* A_0)
		{
			Module1.__ExceptionPtrDestroy(A_0);
		}

		private long bag;
	}
}
namespace Keyence
{
	namespace NET
	{
		internal class ThrowIf
		{
			public static void NotSuccess(KglResult result)
			{
				// Every value except SUCCESS throws, so a caller can wrap each result in
				// NotSuccess and continue only on success.
				if (result != KglResult.SUCCESS)
				{
					KglResultException exception = new KglResultException(result);
					throw exception;
				}
			}
			public ThrowIf()
			{
			}
		}
		public class KglResultException : Exception
		{
			private KglResultException(KglResult result, string additionalInfo)
			{
				this.result = result;
				this.additionalInfo = additionalInfo;
			}
			/// <summary>
			/// The public constructor always leaves additionalInfo empty; only the private one can
			/// set it.
			/// </summary>
			public KglResultException(KglResult result)
			{
				this.result = result;
				additionalInfo = "";
			}
			public KglResult result;
			private string additionalInfo;
		}
	}
}
namespace msclr
{
	namespace interop
	{
		internal class NativeBuffer : context_node_base, IDisposable
		{
			private unsafe void ReleaseBuffer()
			{
				Module1.avp(_ptr);
			}
			[HandleProcessCorruptedStateExceptions]
			protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					Module1.avp(_ptr);
				}
				else
				{
					this.ReleaseBuffer();
				}
			}
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
			private unsafe sbyte* _ptr;
		}
		internal class context_node_base
		{
			public context_node_base()
			{
			}
			public static bool _Needs_Context = true;
		}
		internal class UnicodeStringMarshaler : context_node_base, IDisposable {
			public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object) {
				IntPtr buffer;
				// StringToHGlobalUni allocates a null-terminated UTF-16 copy and returns
				// IntPtr.Zero for a null string, so the caller then receives a null pointer.
				buffer = Marshal.StringToHGlobalUni(_from_object);
				this._ip = buffer;
				*_to_object = (char*)_ip.ToPointer();
				return;
			}
			private void FreeString()
			{
				// The zero check skips freeing when the source string was null.
				if (_ip != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(_ip);
				}
			}
			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
				if (disposing) {
					this.FreeString();
				} else {
					this.FreeString();
				}
			}
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
			private IntPtr _ip;
		}
	}
}
