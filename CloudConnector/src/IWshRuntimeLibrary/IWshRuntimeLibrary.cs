/*
 * Declares COM interface views of a Windows Script Host shortcut and a Script Host collection, so
 * managed code can read and set a shortcut's target, arguments and description and then save it.
 * Every member is implemented by the runtime's COM interop layer. Each member is matched to the
 * COM object by its DispId, and strings cross as BSTRs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
	/// <summary>
	/// TypeIdentifier marks this as an embedded interop type, so the runtime treats it as
	/// equivalent to any other definition with the same GUID and name.
	/// </summary>
	[ComImport]
	[Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
	[DefaultMember("FullName")]
	[TypeIdentifier("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B", "IWshRuntimeLibrary.IWshShortcut")]
	public interface IWshShortcut
	{
		[DispId(0)]
		string FullName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1000)]
		string Arguments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1000)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1000)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(1001)]
		string Description
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1001)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1001)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(1005)]
		string TargetPath
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1005)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1005)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// The property setters change only the shortcut object in memory; Save is the step that
		/// writes the shortcut file.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2001)]
		void Save();
	}
	[ComImport]
	[Guid("F935DC27-1CF0-11D0-ADB9-00C04FD58A0B")]
	[DefaultMember("Item")]
	[TypeIdentifier("F935DC27-1CF0-11D0-ADB9-00C04FD58A0B", "IWshRuntimeLibrary.IWshCollection")]
	public interface IWshCollection : IEnumerable
	{
		/// <summary>
		/// The index travels as a VARIANT passed by reference, and DispId 0 makes Item the
		/// collection's default member.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object Item([In] [MarshalAs(UnmanagedType.Struct)] ref object Index);
	}
}
