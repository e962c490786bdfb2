/*
 * Reads typed values from a file or a byte array in the layout GGBinaryWriter produces, through a
 * BinaryReader. Read<T> chooses the primitive by comparing T with a fixed set of types. ReadList
 * reads a one-byte tag, an int count and then that many values. Dispose closes the reader and its
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class GGBinaryReader : IDisposable
{
    private BinaryReader reader;

    public GGBinaryReader( string path )
    {
        // Opens an existing file only. The stream belongs to the reader and is closed in Dispose.
        FileStream stream = File.Open( path, FileMode.Open );
        reader = new BinaryReader( stream );
    }

    public GGBinaryReader( byte[] data )
    {
        MemoryStream m_stream = new MemoryStream( data );
        reader = new BinaryReader( m_stream );
    }

    public T Read<T>()
    {
        Type type = typeof( T );
        if ( type == typeof( Int32 ) )
        {
            // Boxing through object lets the concrete value be cast to the generic T.
            return (T)(object)reader.ReadInt32();
        }
        if ( type == typeof( Int64 ) )
        {
            return (T)(object)reader.ReadInt64();
        }
        if ( type == typeof( ulong ) )
        {
            return (T)(object)reader.ReadUInt64();
        }
        if ( type == typeof( float ) )
        {
            return (T)(object)reader.ReadSingle();
        }
        if ( type == typeof( string ) )
        {
            return (T)(object)reader.ReadString();
        }
        if ( type == typeof( bool ) )
        {
            return (T)(object)reader.ReadBoolean();
        }
        if ( type == typeof( Vector3 ) )
        {
            // Three floats in x, y, z order, matching GGBinaryWriter.Write(Vector3).
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return (T)(object)new Vector3( x, y, z );
        }
        // Any other T, such as byte or double, fails at run time.
        throw new NotImplementedException( "Cannot read type " + type + ". It's not yet implemented." );
    }

    public List<T> ReadList<T>()
    {
        List<T> lst = new List<T>();
        // The writer emits a signed byte here, and its value is discarded.
        reader.ReadByte();//datatype; currently not in use
        int count = reader.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            lst.Add( Read<T>() );
        }

        return lst;
    }

    public void Dispose()
    {
        reader.Close();
        reader = null;
    }
}
