/*
 * Provides marshaling helpers for native calls. marshal_context keeps a list of nodes and, when
 * disposed, disposes every node in it that implements IDisposable. NativeBytePointer returns its
 * byte pointer to Module1.freeNativeMemory. UnmanagedStringMarshaler copies a managed string into
 * unmanaged memory, hands the pointer to the caller and frees the memory when disposed.
 * _Needs_Context is a static flag that is true on the base node class and false on
 * ContextlessNode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        /// <summary>
        /// ContextlessNode hides this field with its own, so the value read depends on which class
        /// is named.
        /// </summary>
        public static bool _Needs_Context = true;

        public context_node_base ( )
        {
        }
    }

    internal class marshal_context : IDisposable
    {
        /// <summary>
        /// Nodes are kept in the order they were added; CleanUp walks them in that order.
        /// </summary>
        internal readonly LinkedList< object > _clean_up_list = new LinkedList< object > ( );

        public marshal_context ( )
        {
        }

        // Dispose every node that was created.
        private void CleanUp ( )
        {
            foreach ( object node in _clean_up_list )
            {
                // Nodes that do not implement IDisposable are skipped.
                IDisposable disposable = node as IDisposable;
                if ( disposable != null )
                {
                    disposable.Dispose ( );
                }
            }
        }

        protected virtual void Dispose ( [MarshalAs( UnmanagedType.U1 )] bool disposing )
        {
            // With disposing false nothing is released.
            if ( disposing )
            {
                CleanUp ( );
            }
        }

        public void Dispose ( )
        {
            Dispose ( true );
            // The context is already cleaned up, so the finalizer is not needed.
            GC.SuppressFinalize ( this );
        }

        public class MarshalContextToken
        {
            public MarshalContextToken ( )
            {
            }
        }
    }

    internal unsafe class NativeBytePointer : context_node_base, IDisposable
    {
        private sbyte* _ptr;

        private void FreePointer ( )
        {
            Module1.freeNativeMemory ( _ptr );
        }

        private void FinalizePointer ( )
        {
            Module1.freeNativeMemory ( _ptr );
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ( [MarshalAs( UnmanagedType.U1 )] bool disposing )
        {
            // Both branches free the same pointer through Module1.freeNativeMemory; only the
            // method name differs.
            if ( disposing )
            {
                FreePointer ( );
            }
            else
            {
                FinalizePointer ( );
            }
        }

        public void Dispose ( )
        {
            Dispose ( true );
            GC.SuppressFinalize ( this );
        }
    }

    internal unsafe class UnmanagedStringMarshaler : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public UnmanagedStringMarshaler ( char** _to_object, string _from_object )
        {
            // StringToHGlobalUni allocates a null-terminated UTF-16 copy; for a null string it
            // returns IntPtr.Zero, so the caller receives a null pointer.
            _ip = Marshal.StringToHGlobalUni ( _from_object );
            *_to_object = (char*)_ip.ToPointer ( );
        }

        private void ReleaseString ( )
        {
            FreeString ( );
        }

        private void FreeString ( )
        {
            // The zero check covers the null-string case, in which nothing was allocated.
            if ( _ip != IntPtr.Zero )
            {
                Marshal.FreeHGlobal ( _ip );
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ( [MarshalAs( UnmanagedType.U1 )] bool disposing )
        {
            // The string is freed whether disposing is true or false.
            FreeString ( );
        }

        public void Dispose ( )
        {
            Dispose ( true );
            GC.SuppressFinalize ( this );
        }
    }

    internal class ContextlessNode : context_node_base
    {
        /// <summary>
        /// The new keyword hides the base field instead of changing it.
        /// </summary>
        public static new bool _Needs_Context = false;

        public ContextlessNode ( )
        {
        }
    }
}
