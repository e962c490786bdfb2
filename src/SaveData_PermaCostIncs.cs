/*
 * Saves a map from string keys to integer increments as a format number, an entry count, and then
 * each key followed by its value. Read builds a new dictionary, so entries held before the call
 * are dropped.
 */
using UnityEngine;

public class SaveData_PermaCostIncs
    {
    public const int Format = 1;

    public UberDictionary<string, int> PermaIncrements;

    public SaveData_PermaCostIncs()
        {
        }

    public SaveData_PermaCostIncs(GGBinaryReader r)
        {
        Read(r);
        }

    public void Write(GGBinaryWriter w)
        {
        w.Write(Format);

        // Write needs PermaIncrements to be set. This count tells Read how many key and value
        // pairs follow.
        w.Write(PermaIncrements.Count);

        foreach (string key in PermaIncrements.Keys)
            {
            w.Write(key);
            w.Write(PermaIncrements[key]);
            }
        }

    public void Read(GGBinaryReader r)
        {
        // A format below 1 leaves PermaIncrements unchanged and only reports an error.
        int format = r.Read<int>();

        if (format >= 1)
            {
            PermaIncrements = new UberDictionary<string, int>("PermaIncrements for SaveData", "SaveData_PermaCostIncs.cs");

            int count = r.Read<int>();
            for (int i = 0; i < count; i++)
                {
                string key = r.Read<string>();
                int val = r.Read<int>();

                PermaIncrements.Add(key, val);
                }
            }

        else
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
    }
