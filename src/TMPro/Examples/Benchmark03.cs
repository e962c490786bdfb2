/*
 * Spawns NumberOfNPC text objects at the world origin when the scene starts, each showing an
 * opaque yellow "@" at font size 96. SpawnType 0 creates TextMeshPro components; any other value
 * creates legacy TextMesh components that use TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {

                if (SpawnType == 0)
                {
                    // TextMeshPro
                    GameObject go = new GameObject();
                    // Every object gets the same position, so they all overlap exactly.
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshComponent = go.AddComponent<TextMeshPro>();
                    textMeshComponent.fontSize = 96;
                    textMeshComponent.text = "@";
                    textMeshComponent.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // Legacy TextMesh
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMeshComponent = go.AddComponent<TextMesh>();
                    // This path needs TheFont assigned; the renderer takes the font's material so
                    // the glyphs draw from that font's texture.
                    textMeshComponent.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMeshComponent.font = TheFont;
                    textMeshComponent.anchor = TextAnchor.MiddleCenter;
                    textMeshComponent.fontSize = 96;
                    textMeshComponent.color = new Color32(255, 255, 0, 255);
                    textMeshComponent.text = "@";
                }
            }
        }
    }
}
