/*
 * Declares a parameterless Notify delegate and a value-type copy of the Win32 SHFILEINFO
 * structure, whose two strings are marshalled as fixed-length inline character buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace RALVIRIX.ME2.src {

  public delegate void Notify();

  /// <summary>
  /// Win32:SHFILEINFO構造体定義
  /// </summary>
  public struct SHFILEINFO {

    public IntPtr hIcon;

    public int iIcon;

    public uint dwAttributes;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string szDisplayName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string szTypeName;
  }
}
