/*
 * Writes typed values to a file or to a supplied BinaryWriter in the layout GGBinaryReader reads
 * back. Strings are length-prefixed, a Vector3 is three floats, and a string list is a tag byte,
 * an int count and the items. Each Write overload forwards to BinaryWriter, so the overload chosen
 * fixes the byte width.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class GGBinaryWriter : IDisposable
{
    public BinaryWriter writer;

    public GGBinaryWriter( string path )
    {
        // FileMode.Create truncates an existing file.
        FileStream stream = File.Open( path, FileMode.Create );
        writer = new BinaryWriter( stream );
    }

    /// <summary>
    /// Dispose closes this wrapped writer too, even though this class did not create it.
    /// </summary>
    public GGBinaryWriter( BinaryWriter writer )
    {
        this.writer = writer;
    }

    public void Dispose()
    {
        writer.Close();
        writer = null;
    }

    public void Write( List<string> data )
    {
        Write( (sbyte)0 );//System data type for List<string>; currently not in use.
        // The count goes out as a 4-byte int, which ReadList reads before the items. A null list
        // throws here.
        Write( data.Count );
        foreach ( string s in data )
            Write( s );
    }

    public void Write( Vector3 data )
    {
        Write( data.x );
        Write( data.y );
        Write( data.z );
    }

    public void Write( sbyte data )
    {
        writer.Write( data );
    }

    public void Write( string data )
    {
        writer.Write( data );
    }

    public void Write( float data )
    {
        writer.Write( data );
    }

    public void Write( Int64 data )
    {
        writer.Write( data );
    }

    public void Write( ulong data )
    {
        writer.Write( data );
    }

    public void Write( Int32 data )
    {
        writer.Write( data );
    }

    public void Write( bool data )
    {
        writer.Write( data );
    }

    public void Save( bool sequential )
    {
        // Pushes buffered bytes to the stream without closing it.
        writer.Flush();
    }
}
