/*
 * Declares the user32 functions used to restore a minimized window and bring it to the foreground.
 */
namespace BvmsDesktop
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Static class for all native methods.
    /// </summary>
    internal static class NativeMethods
    {
        #region NativeMethods
        /// <summary>
        /// Command for ShowWindow that restores a minimized window to its earlier size and
        /// position.
        /// </summary>
        public const uint SW_RESTORE = 9;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsIconic(IntPtr hWnd);
        #endregion
    }
}
