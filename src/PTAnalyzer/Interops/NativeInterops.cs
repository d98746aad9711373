/*
 * Declares two native calls: user32's PostMessage, which queues a message to a window and returns
 * without waiting, and TSRecordExceptionInfoEx from TSCrashRecorder.dll.
 */
using System;
using System.Runtime.InteropServices;

namespace PTAnalyzer.Interops
{
    public static class NativeInterops
    {
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("TSCrashRecorder.dll")]
        public static extern bool TSRecordExceptionInfoEx(IntPtr exceptionPointers, bool terminate);
    }
}
