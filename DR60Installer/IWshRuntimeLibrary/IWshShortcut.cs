/*
 * Declares the COM shortcut interface that ShortcutsInstaller casts the result of the shell's
 * CreateShortcut to, exposing the full name, description, target path and working directory
 * properties plus Save.
 */
namespace IWshRuntimeLibrary
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier together with the Guid makes this interface type-equivalent to any other
    /// declaration carrying the same Guid, so no separate interop assembly is needed at run time.
    /// </summary>
    [ComImport, DefaultMember("FullName"), Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier]
    public interface IWshShortcut
    {
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Each _VtblGap method fills vtable slots for members not declared here, so the properties
        /// after it land at their real COM slot positions; removing or reordering the gaps shifts
        /// every later call.
        /// </summary>
        void _VtblGap1_2();

        [DispId(1001)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(1001)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1001)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        void _VtblGap2_5();

        [DispId(1005)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(1005)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1005)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        void _VtblGap3_2();

        [DispId(1007)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall), DispId(1007)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1007)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        void _VtblGap4_1();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2001)]
        void Save();
    }
}
