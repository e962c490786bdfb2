/*
 * Saves and loads drawn object records as a binary block. The block is a format number, then a
 * count, then each record written by the record itself. Read expects exactly this layout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using LitJson;

public class SaveData_BringHome : IBinarySerialization
{
    const string k_saveFileName = "_BringHome";

    public static string SaveFileName { get { return k_saveFileName + ".txt"; } }
    public static string TempSaveFileName { get { return k_saveFileName + "_TEMP.txt"; } }
    public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP.txt"; } }

    public List<SaveData_DrawnObject> m_drawnObjectsData;

    public const int Format = 1;

    // Construction: initialization
    public SaveData_BringHome() { }
    public SaveData_BringHome(GGBinaryReader r) { Read(r); }

    // IBinarySerialization
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);

        // m_drawnObjectsData must be set before Write. The count comes first so that Read knows
        // how many records to rebuild.
        w.Write(m_drawnObjectsData.Count);
        foreach (var drawnObj in m_drawnObjectsData)
            drawnObj.Write(w);
    }
    public void Read(GGBinaryReader r)
    {
        // Any format of 1 or higher is read with this layout. A lower value reports an error and
        // leaves m_drawnObjectsData null.
        int oldFormat = r.Read<int>();
        if(oldFormat >= 1)
        {
            int drawnObjCount = r.Read<int>();
            m_drawnObjectsData = new List<SaveData_DrawnObject>();
            for (int i = 0; i < drawnObjCount; ++i)
                m_drawnObjectsData.Add(new SaveData_DrawnObject(r));
        }
        else
            GuiManager.ErrorMessage("Unsupported save format (" + oldFormat + ") when loading: " + this);
    }
}
