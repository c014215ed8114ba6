/*
 * Binds a native board driver library plus a few Windows and C runtime functions, and holds the
 * static glue between the main MDI window (app_form) and the board controller in
 * globalsVal.sel_ctrl. Main shows a version dialog, then the board picker, then runs the message
 * loop; init_app, given the chosen language, builds the child windows whose grids later calls
 * refresh. Each updateData pass reads the four area grids and the register rows, then updates the
 * status bar through setConSts and setCnfSts. Edits go the other way through cellValSet,
 * set_board_sts and writeMKYData. The shared static state is gui_lang, hls_status and the two
 * saved interrupt values, which init_reg seeds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.CompilerServices;
using HLSeditorver2;

internal partial class Module1
{
    /// <summary>
    /// The Windows and C runtime imports here (GetSystemMetrics, isxdigit, memset, Sleep, exit,
    /// memcpy) sit among the driver imports. The msvcrt ones use Cdecl to match the C runtime's
    /// calling convention; user32, kernel32 and hlsdrv use StdCall.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int GetSystemMetrics(int p0);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int isxdigit(int p0);

    /// <summary>
    /// The hlsdrv imports form families with the prefixes NFS_, PCI2_, PCIE_, PCI_ and none. Each
    /// family declares its own SearchBoard, OpenHandle, CloseHandle, ReadWord, WriteWord,
    /// GetVersion and GetLastError, so code written against one family's handle should keep calling
    /// that same family.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsSearchBoard(byte* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsReadWord(void* p0, UInt32 p1, UInt16* p2);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* memset(void* p0, int p1, uint p2);

    /// <summary>
    /// OpenHandle returns an untyped pointer that every other call in the family takes as its first
    /// argument; it must stay unchanged until the matching CloseHandle.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* NFS_HlsOpenHandle(int p0);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern uint NFS_HlsGetVersion();

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsStartAutoTrans(void* p0, UInt16 p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsCloseHandle(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 NFS_HlsGetLastError();

    /// <summary>
    /// In the NFS_ and unprefixed families, the block calls take their second and third arguments
    /// as UInt16, so values above 65535 cannot be passed. PCI_ReadData and PCI_WriteData take
    /// UInt32 in those places instead.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsWriteData(void* p0, UInt16 p1, UInt16 p2, void* p3);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsReadData(void* p0, UInt16 p1, UInt16 p2, void* p3);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int NFS_HlsWriteWord(void* p0, UInt32 p1, UInt16 p2);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void exit(int p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsSearchBoard(byte* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 PCI2_HlsGetLastError();

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsWriteWord(void* p0, UInt32 p1, UInt16 p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 PCI2_HlsGetVersion();

    /// <summary>
    /// The PCI2_ interrupt calls take an extra int after the handle, which the PCIE_ and PCI_
    /// versions do not. Their counter and status results come back through a byte pointer, which
    /// must point at writable memory.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsClearInt0StatusInfo(void* p0, int p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsResetBoard(void* p0, int p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsGetInt1Counter(void* p0, int p1, byte* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsClearInt1Counter(void* p0, int p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsGetInt0Counter(void* p0, int p1, byte* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsGetInt1StatusInfo(void* p0, int p1, byte* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsClearInt0Counter(void* p0, int p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsClearInt1StatusInfo(void* p0, int p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsGetInt0StatusInfo(void* p0, int p1, byte* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsCloseHandle(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* PCI2_HlsOpenHandle(int p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI2_HlsReadWord(void* p0, UInt32 p1, UInt16* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsSearchBoard(byte* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 PCIE_HlsGetVersion();

    /// <summary>
    /// Unlike PCI2_, PCIE_'s ClearInt status calls take a byte rather than an int, and its counter
    /// calls take only the handle.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsClearInt0StatusInfo(void* p0, byte p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsClearInt1Counter(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 PCIE_HlsGetLastError();

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsClearInt0Counter(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsWriteWord(void* p0, UInt32 p1, UInt16 p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsCloseHandle(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsGetInt0StatusInfo(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsReadWord(void* p0, UInt32 p1, UInt16* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsGetInt1Counter(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsClearInt1StatusInfo(void* p0, byte p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* PCIE_HlsOpenHandle(int p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsResetBoard(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsGetInt1StatusInfo(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCIE_HlsGetInt0Counter(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* PCI_HlsOpenHandle(int p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsWriteWord(void* p0, UInt32 p1, UInt16 p2);

    /// <summary>
    /// PCI_ReadData and PCI_WriteData differ from the NFS_ and unprefixed block calls only in
    /// taking UInt32 instead of UInt16 for the two middle arguments.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsReadData(void* p0, UInt32 p1, UInt32 p2, void* p3);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsGetInt1Counter(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsClearInt0StatusInfo(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsClearInt1StatusInfo(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsGetInt0StatusInfo(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsGetInt1StatusInfo(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsWriteData(void* p0, UInt32 p1, UInt32 p2, void* p3);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsClearInt0Counter(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsResetBoard(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsReadWord(void* p0, UInt32 p1, UInt16* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsClearInt1Counter(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 PCI_HlsGetLastError();

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsGetInt0Counter(void* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsCloseHandle(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int PCI_HlsSearchBoard(byte* p0, byte* p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 PCI_HlsGetVersion();

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* memcpy(void* p0, void* p1, uint p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 HlsGetVersion();

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsWriteData(void* p0, UInt16 p1, UInt16 p2, void* p3);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsReadWord(void* p0, UInt32 p1, UInt16* p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsCloseHandle(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsWriteWord(void* p0, UInt32 p1, UInt16 p2);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsReadData(void* p0, UInt16 p1, UInt16 p2, void* p3);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsStartAutoTrans(void* p0, UInt16 p1);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* HlsOpenHandle(int p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsSearchBoard(byte* p0, byte* p1);

    /// <summary>
    /// HlsGetFirmwareVersion and HlsResetMKY36 are declared only for the unprefixed family here; no
    /// prefixed family has a counterpart in this file.
    /// </summary>
    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsGetFirmwareVersion(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HlsResetMKY36(void* p0);

    [DllImport("hlsdrv", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern UInt32 HlsGetLastError();

    /// <summary>
    /// 0 Japanese, 1 English: the language chosen in the board picker, set by init_app.
    /// </summary>
    internal static uint gui_lang;

    /// <summary>
    /// 1 while the link runs (SCR's low byte not 0), set by setConSts and checked by writeMKYData.
    /// </summary>
    internal static int hls_status;

    /// <summary>
    /// The INT0R and INT1R values shown, kept between polls: get_int_sts and get_int1_sts leave
    /// them as they are while the interrupt counter has not moved.
    /// </summary>
    internal static ushort tmp_int0_data;

    /// <summary>
    /// updateData passes this value to get_int1_sts through regs[4], then stores whatever comes
    /// back. init_reg seeds it with 511, as it does tmp_int0_data.
    /// </summary>
    internal static ushort tmp_int1_data;

    /// <summary>
    /// The refresh the main window's worker runs: the four area grids and the Register window from
    /// the selected board, then the status bar from SCR (580h) and BCR (58Eh). A cell being edited
    /// is left alone.
    /// </summary>
    internal static unsafe void updateData(Form main_form)
    {
        // Both casts throw InvalidCastException unless main_form is an app_form whose regform is a
        // reg_form, so this method cannot be reused with other windows.
        HLSeditorver2.app_form app_form = (HLSeditorver2.app_form)main_form;
        HLSeditorver2.reg_form reg_form = (HLSeditorver2.reg_form)app_form.regform;
        // The 64-word buffer matches one 8x8 grid and is reused for each of the four windows. It
        // lives on the stack, so rd_data must write no more than 64 words into it, and it is freed
        // when the method returns.
        ushort* words = stackalloc ushort[64];
        ushort* regs = stackalloc ushort[11];
        // The same counter variable is shared by the two interrupt reads; its value is not used
        // after them.
        ushort counter = 0;

        foreach (Form form in new Form[] { app_form.ctrlform, app_form.doform, app_form.diform, app_form.drcform })
        {
            HLSeditorver2.ctrl_form ctrl_form = (HLSeditorver2.ctrl_form)form;
            // Each window reads from its own adr_base, so the four grids show different board
            // areas from the same code.
            globalsVal.sel_ctrl.rd_data((ushort)ctrl_form.adr_base, 64, words);
            for (int i = 0; i < 64; i++)
            {
                // Word i goes to row i / 8 and column i % 8 + 1, because column 0 is not a data
                // cell. For example, i = 13 lands in row 1, column 6.
                DataGridViewCell cell = ctrl_form.dataGridView_1.Rows[i / 8].Cells[i % 8 + 1];
                // A cell the user is typing in is skipped, so a background refresh does not wipe
                // out the typing before it is committed.
                if (!cell.IsInEditMode)
                {
                    // Each word is shown as four upper-case hex digits; for example, 42 becomes
                    // "002A".
                    cell.Value = words[i].ToString("X4");
                }
            }
        }

        // Register rows 0-10 are 580h-594h. INT0R (row 3) and INT1R (row 4) show what the
        // interrupt reads give, so they are not read here.
        for (ushort row = 0; row < 11; row++)
        {
            if (row != 3 && row != 4)
            {
                // Row r reads address 1408 + 2r. Row 7 gives 1422 (58Eh, BCR) and row 10 gives
                // 1428 (594h).
                globalsVal.sel_ctrl.get_reg_sts(1408u + row * 2u, &regs[row]);
            }
        }
        // The saved value is put in first, so get_int_sts starts from the last shown value and can
        // leave it unchanged; whatever comes back is saved for the next poll.
        regs[3] = tmp_int0_data;
        globalsVal.sel_ctrl.get_int_sts(&regs[3], &counter);
        tmp_int0_data = regs[3];
        regs[4] = tmp_int1_data;
        globalsVal.sel_ctrl.get_int1_sts(&regs[4], &counter);
        tmp_int1_data = regs[4];
        for (ushort row = 0; row < 11; row++)
        {
            // Column 2 holds the editable value, so only that cell's edit state protects a row
            // from being overwritten.
            if (!reg_form.dataGridView1.Rows[row].Cells[2].IsInEditMode)
            {
                reg_form.setDataDataGrid(row, regs[row]);
            }
        }

        // setConSts also sets hls_status, which writeMKYData reads. A change in SCR's low byte
        // therefore changes which writes are allowed from the next refresh on.
        setConSts(regs[0], main_form);
        setCnfSts(regs[7], main_form);
    }

    /// <summary>
    /// Writes an edited Register window row to the board, after cellValSet has checked it: INT0R
    /// and INT1R (rows 3 and 4) through set_int_sts and set_int1_sts, the others through
    /// set_reg_sts at the row's address.
    /// </summary>
    internal static void set_board_sts(object sender, DataGridViewCellEventArgs e, Form main_form)
    {
        DataGridView dataGridView1 = (DataGridView)sender;
        // Convert.ToUInt16 with base 16 throws FormatException on non-hex text and
        // OverflowException above FFFF. The cell text must already hold a hex value that fits in
        // 16 bits.
        ushort val = Convert.ToUInt16(Convert.ToString(dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value), 16);
        // Column 1 holds the row's address as hex text; for example, "58A" gives 0x58A. Rows 3 and
        // 4 parse it but do not use it.
        uint adr = Convert.ToUInt32(Convert.ToString(dataGridView1.Rows[e.RowIndex].Cells[1].Value), 16);
        switch (e.RowIndex)
        {
            case 3:
                globalsVal.sel_ctrl.set_int_sts(val);
                break;
            case 4:
                globalsVal.sel_ctrl.set_int1_sts(val);
                break;
            default:
                globalsVal.sel_ctrl.set_reg_sts(adr, val);
                break;
        }
    }

    /// <summary>
    /// Writes one word through sel_ctrl.wr_word, but blocks addresses strictly between 256 (100h)
    /// and 1280 (500h) while hls_status is 1. In that case it shows a notice in the current
    /// language, writes nothing and returns 0. The dialog's answer is not checked.
    /// </summary>
    internal static int writeMKYData(UInt16 addr_in, UInt16 data_in)
    {
        int ret;
        HLSeditorver2.sel_form sel_form;

        HLSeditorver2.sel_form sel_form2;
        ret = 0;

        // The bounds are exclusive: during RUN, address 256 and address 1280 are still written,
        // while 257 through 1279 are refused.
        if (hls_status == 1 && addr_in > 256 && addr_in < 1280)
        {
            if (gui_lang == 0U)
            {
                sel_form2 = new HLSeditorver2.sel_form("HLSeditor", "アクセス許可されていません。", "はい", "いいえ", 1);
                sel_form2.ShowDialog();
                sel_form2.Dispose();
            }
            else
            {
                sel_form = new HLSeditorver2.sel_form("HLSeditor", "Access not permitted.", "YES", "NO", 1);
                sel_form.ShowDialog();
                sel_form.Dispose();
            }
        }
        else
        {
            // Outside the blocked case, the controller's return value is passed back unchanged.
            ret = globalsVal.sel_ctrl.wr_word(addr_in, data_in);
        }

        return ret;
    }

    /// <summary>
    /// Initializes the registers through the selected controller and returns its result. It then
    /// resets both saved interrupt values, so the next updateData poll starts the interrupt reads
    /// from 511.
    /// </summary>
    internal static int init_reg()
    {
        int num = globalsVal.sel_ctrl.init_reg();
        tmp_int0_data = 511;
        tmp_int1_data = 511;
        return num;
    }

    internal static int resetBoard()
    {
        // Only set_int1_sts's result is returned; the rst_board and set_int_sts results are
        // overwritten before use. Both interrupt registers are written with 255 after the board
        // reset.
        int retVal = globalsVal.sel_ctrl.rst_board();
        retVal = globalsVal.sel_ctrl.set_int_sts(255);
        retVal = globalsVal.sel_ctrl.set_int1_sts(255);
        return retVal;
    }


    /// <summary>
    /// Shows the board picker modally, so this returns only after the picker closes; any setup it
    /// triggers has already run by then.
    /// </summary>
    internal static void initApp()
    {
        HLSeditorver2.nfs_hls_select nfs_hls_select = new HLSeditorver2.nfs_hls_select();
        nfs_hls_select.ShowDialog();
    }

    /// <summary>
    /// Colours the first final_sa + 1 words of an 8x8 grid blue and the rest black; final_sa 0
    /// makes every cell black.
    /// </summary>
    internal static void highLightData(uint final_sa, DataGridView dataGridView1)
    {
        uint adr1;
        int rowVal;
        int columnVal;
        // Word indexes become byte offsets (index times 2), taken modulo 128 to fit one 64-word
        // grid. For example, final_sa 5 gives 10, so offsets 0 through 10 (words 0 to 5) turn
        // blue; 70 wraps to 12 (words 0 to 6).
        uint finalAdr = (final_sa << 1) % 128;

        for (adr1 = 0; adr1 < 128U; adr1 += 2U)
        {
            // Byte offset adr1 maps to row adr1 / 16 and column (adr1 / 2) % 8 + 1; for example,
            // offset 36 is row 2, column 3.
            rowVal = (int)(adr1 / 16U);
            columnVal = (int)(adr1 / 2U % 8U) + 1;

            if (adr1 <= finalAdr && final_sa != 0U)
            {
                dataGridView1.Rows[rowVal].Cells[columnVal].Style.ForeColor = Color.Blue;

            }
            else
            {
                dataGridView1.Rows[rowVal].Cells[columnVal].Style.ForeColor = Color.Black;
            }
        }
    }

    internal static void setConSts(uint cell_dat, Form main_form)
    {
        HLSeditorver2.ctrl_form ctrl_form;
        DataGridView dataGridView1;
        HLSeditorver2.app_form app_form = (HLSeditorver2.app_form)main_form;

        // Only SCR's low byte decides RUN or STOP. For example, 0x0105 has low byte 5, so it shows
        // RUN and highlights words 0 to 5; 0x0100 has low byte 0, so it shows STOP with every grid
        // cell black.
        if (cell_dat % 256U == 0U)
        {
            app_form.sts_label.Text = "STOP";
            app_form.sts_label.BackColor = Color.Black;
            hls_status = 0;
        }
        else
        {
            app_form.sts_label.Text = "RUN";
            app_form.sts_label.BackColor = Color.Green;
            hls_status = 1;
        }
        ctrl_form = (HLSeditorver2.ctrl_form)app_form.ctrlform;
        dataGridView1 = ctrl_form.dataGridView_1;
        // The same low byte drives the highlight in all four area windows, so all four grids show
        // the same number of blue cells.
        highLightData(cell_dat % 256U, dataGridView1);
        ctrl_form = (HLSeditorver2.ctrl_form)app_form.doform;
        dataGridView1 = ctrl_form.dataGridView_1;
        highLightData(cell_dat % 256U, dataGridView1);
        ctrl_form = (HLSeditorver2.ctrl_form)app_form.diform;
        dataGridView1 = ctrl_form.dataGridView_1;
        highLightData(cell_dat % 256U, dataGridView1);
        ctrl_form = (HLSeditorver2.ctrl_form)app_form.drcform;
        dataGridView1 = ctrl_form.dataGridView_1;
        highLightData(cell_dat % 256U, dataGridView1);
    }

    internal static void setCnfSts(uint cell_dat, Form main_form)
    {
        HLSeditorver2.app_form app_form2;
        app_form2 = (HLSeditorver2.app_form)main_form;
        // Bits 0-1 select the speed, bit 4 the duplex mode, and bits 8-10 the value shown in
        // lf_label. For example, 0x0213 gives speed code 3 ("12Mbps"), duplex 1 ("FULL") and 2,
        // shown in red.
        uint nfs_mod = cell_dat % 16U;
        uint duplex = (cell_dat >> 4) % 2U;
        uint lf = cell_dat >> 8;
        uint bps = nfs_mod & 3U;

        // A speed code of 0 has no name and shows "EXC".
        switch (bps)
        {
            case 1U:
                app_form2.bps_label.Text = "3Mbps";
                break;
            case 2U:
                app_form2.bps_label.Text = "6Mbps";
                break;
            case 3U:
                app_form2.bps_label.Text = "12Mbps";
                break;
            default:
                app_form2.bps_label.Text = "EXC";
                break;
        }

        if (duplex == 1U)
        {
            app_form2.duplex_label.Text = "FULL";
        }
        else
        {
            app_form2.duplex_label.Text = "HALF";
        }

        // Only bits 8-10 are shown, so any higher bits of the value do not affect the label or its
        // colour.
        app_form2.lf_label.Text = Convert.ToString(lf & 7U);
        // Any nonzero count turns both lf_label and label3 red, and zero turns both back to black,
        // so the two labels always change colour together.
        if ((lf & 7U) != 0U)
        {
            app_form2.lf_label.ForeColor = Color.Red;
            app_form2.label3.ForeColor = Color.Red;
        }
        else
        {
            app_form2.lf_label.ForeColor = Color.Black;
            app_form2.label3.ForeColor = Color.Black;
        }
    }

    internal static void regHelpMap(uint row_ndx, Form main_form)
    {
        TabControl tabControl;
        HLSeditorver2.app_form app_form = (HLSeditorver2.app_form)main_form;

        // The help window is a help_form or a help_form_e depending on the language init_app
        // chose. A failed cast to the first type falls back to the second.
        try
        {
            tabControl = ((HLSeditorver2.help_form)app_form.helpform).tabControl1;
        }
        catch
        {
            tabControl = ((HLSeditorver2.help_form_e)app_form.helpform).tabControl1;
        }

        // Rows 1 and 2 share tab 2, rows 5 and 6 share tab 5, and row 7 opens tab 0. Any other row
        // index leaves the selected tab unchanged.
        switch (row_ndx)
        {
            case 0U:
                tabControl.SelectedIndex = 1;
                break;
            case 1U:
                tabControl.SelectedIndex = 2;
                break;
            case 2U:
                tabControl.SelectedIndex = 2;
                break;
            case 3U:
                tabControl.SelectedIndex = 3;
                break;
            case 4U:
                tabControl.SelectedIndex = 4;
                break;
            case 5U:
                tabControl.SelectedIndex = 5;
                break;
            case 6U:
                tabControl.SelectedIndex = 5;
                break;
            case 7U:
                tabControl.SelectedIndex = 0;
                break;
        }
        // The help window is brought forward even when the row matched no case.
        app_form.helpform.BringToFront();
    }

    internal static void init_app(Form main_form, uint gui_lang_in)
    {
        HLSeditorver2.app_form app_form = null;
        HLSeditorver2.ctrl_form ctrl_form = null;
        HLSeditorver2.reg_form reg_form = null;
        HLSeditorver2.cmd_form cmd_form = null;

        app_form = (HLSeditorver2.app_form)main_form;
        // gui_lang is stored before any window is built. It decides which help window type is
        // created below, and it is read later by writeMKYData and reset_app.
        gui_lang = gui_lang_in;
        ((Form)app_form).Text = (globalsVal.sel_ctrl.board_msg +" [ID = " + app_form.board_no.ToString() + "]");
        // The control window must be created first: the later windows' numeric arguments are
        // computed from its Size. For example, the Do window gets its width + 2 and 0.
        app_form.ctrlform = new HLSeditorver2.ctrl_form(0, "Control Area Window (000h-07Fh)", 0, 0, app_form);
        app_form.ctrlform.MdiParent = (Form)app_form;
        app_form.ctrlform.Show();
        ctrl_form = (HLSeditorver2.ctrl_form)app_form.ctrlform;

        Size size = app_form.ctrlform.Size;
        app_form.doform = new HLSeditorver2.ctrl_form(8, "=== Do Area Window (080h-0FFh) ===", (short)(size.Width + 2), 0, app_form);
        app_form.doform.MdiParent = (Form)app_form;
        app_form.doform.Show();
        size = app_form.ctrlform.Size;
        app_form.drcform = new HLSeditorver2.ctrl_form(80, "=== DRC Area Window (500h-57Fh) ===", 0, (short)(size.Height + 1), app_form);
        app_form.drcform.MdiParent = (Form)app_form;
        app_form.drcform.Show();
        Size size2 = app_form.ctrlform.Size;
        Size size3 = app_form.ctrlform.Size;
        app_form.diform = new HLSeditorver2.ctrl_form(16, "=== Di Area Window (100h-17Fh) ===", (short)(size3.Width + 2), (short)(size2.Height + 1), app_form);
        app_form.diform.MdiParent = (Form)app_form;
        app_form.diform.Show();
        Size size4 = ctrl_form.Size;
        // The Register window must exist before the help window, whose first argument is the
        // Register window's width + 38.
        app_form.regform = new HLSeditorver2.reg_form(app_form, 3, (short)(size4.Height * 2 + 2));
        app_form.regform.MdiParent = (Form)app_form;
        app_form.regform.Show();
        reg_form = (HLSeditorver2.reg_form)app_form.regform;
        // Japanese (0) gets help_form; any other value gets help_form_e, which regHelpMap also
        // accepts.
        if (gui_lang == 0U)
        {
            Size size5 = ctrl_form.Size;
            Size size6 = reg_form.Size;
            app_form.helpform = new HLSeditorver2.help_form((short)(size6.Width + 38), (short)(size5.Height * 2 + 2));
            app_form.helpform.MdiParent = (Form)app_form;
            app_form.helpform.Show();
        }
        else
        {
            Size size7 = ctrl_form.Size;
            Size size8 = reg_form.Size;
            app_form.helpform = new HLSeditorver2.help_form_e((short)(size8.Width + 38), (short)(size7.Height * 2 + 2));
            app_form.helpform.MdiParent = (Form)app_form;
            app_form.helpform.Show();
        }

        Size size9 = app_form.ctrlform.Size;
        // cmd_form receives twice the control window's width + 2; the local copy is not used
        // afterwards.
        app_form.cmdform = (cmd_form = new HLSeditorver2.cmd_form((short)(size9.Width * 2 + 2), 0));
        app_form.cmdform.MdiParent = (Form)app_form;
        app_form.cmdform.Show();
    }

    internal static void reset_app(Form main_form)
    {
        HLSeditorver2.app_form app_form2;
        app_form2 = (HLSeditorver2.app_form)main_form;

        // Each child is disposed only if it exists, so this is also safe to call before any window
        // has been built.
        if (app_form2.helpform != null)
        {
            app_form2.helpform.Dispose();
        }

        if (app_form2.ctrlform != null)
        {
            app_form2.ctrlform.Dispose();
        }

        if (app_form2.doform != null)
        {
            app_form2.doform.Dispose();
        }

        if (app_form2.drcform != null)
        {
            app_form2.drcform.Dispose();
        }

        if (app_form2.diform != null)
        {
            app_form2.diform.Dispose();
        }

        if (app_form2.regform != null)
        {
            app_form2.regform.Dispose();
        }

        if (app_form2.cmdform != null)
        {
            app_form2.cmdform.Dispose();
        }

        // Rebuilds every child window with the language chosen earlier, so a reset keeps the
        // language.
        init_app(main_form, gui_lang);
        // With 0, setConSts shows STOP, sets hls_status to 0 and turns every grid cell black.
        setConSts(0U, main_form);
        // 19 is 0x13: speed code 3 shows "12Mbps", bit 4 shows "FULL", and the upper bits give 0
        // in black.
        setCnfSts(19U, main_form);
    }

    internal static void dataGridView_CellEnter(DataGridViewCellEventArgs e, Label adr_label, Label sa_label, uint adr_base)
    {
        // Column 0 holds no data word, so placeholders are shown instead of an address.
        if (e.ColumnIndex == 0)
        {
            adr_label.Text = "---h";
            sa_label.Text = "--h (--)";
        }
        else
        {
            // Each row covers 16 bytes and each column 2 bytes. For example, adr_base 0x100, row
            // 2, column 3 gives 0x100 + 32 + 4 = 0x124, shown as "124h", and sa 18, shown as "12h
            // (18)".
            uint num = adr_base + (uint)e.RowIndex * 16U + (uint)((e.ColumnIndex - 1) * 2);
            uint sa = (uint)(e.RowIndex * 8 + (e.ColumnIndex - 1));

            adr_label.Text = num.ToString("X3") + "h";
            sa_label.Text = sa.ToString("X2") + "h (" + sa.ToString() + ")";
        }
    }

    internal static void cellValSet(uint setColumn, uint setRow, string dataVal, DataGridView DataGV_ptr)
    {
        uint replace_by;
        try
        {
            // The parsed value is thrown away; this only tests that the text is hex that fits in
            // Int32. Valid text stays exactly as typed.
            Convert.ToInt32(dataVal, 16).ToString("X4");
        }
        catch
        {
            // Any text that fails the hex parse is replaced with "0000", so later code reading the
            // cell gets valid hex.
            replace_by = 0U;

            DataGV_ptr.Rows[(int)setRow].Cells[(int)setColumn].Value = replace_by.ToString("X4");
        }
    }

    internal static void updateInt(Form main_form)
    {
        HLSeditorver2.app_form app_form = (HLSeditorver2.app_form)main_form;
        HLSeditorver2.reg_form reg_form = (HLSeditorver2.reg_form)app_form.regform;

        // Only the displayed INT0R and INT1R rows are set to 0; nothing is written to the board,
        // and the saved values in tmp_int0_data and tmp_int1_data keep their values.
        reg_form.setDataDataGrid(3, 0);
        reg_form.setDataDataGrid(4, 0);
    }

    /// <summary>
    /// Returns 1 only for language 0. A gui_lang other than 0 or 1 makes both this and is_english
    /// return 0.
    /// </summary>
    internal static int is_japanese(uint gui_lang)
    {
        int num;
        if (gui_lang == 0U)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return num;
    }

    /// <summary>
    /// Returns 1 only for language 1, so callers must not treat a 0 here as meaning Japanese.
    /// </summary>
    internal static int is_english(uint gui_lang)
    {
        int num;
        if (gui_lang == 1U)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return num;
    }

    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs and the
    /// clipboard, so this attribute must stay on the entry point.
    /// </summary>
    [STAThread]
    internal static void Main(string[] args)
    {
        // Visual styles and text rendering must be set before the first window is created, which
        // is why these two calls come first.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // The version window is shown modally before anything else, so the board picker appears
        // only after it closes.
        HLSeditorver2.version_form version_form = new HLSeditorver2.version_form(0U);
        version_form.ShowDialog();

        // Waits while the version window still reports itself visible.
        while (version_form.Visible)
        {
        }

        // The board picker runs modally before the message loop starts.
        initApp();
        // Run without a form keeps the message loop going until Application.Exit or ExitThread is
        // called; closing a window does not end it.
        Application.Run();
    }
}
