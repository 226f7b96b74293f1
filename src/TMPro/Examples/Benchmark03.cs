/*
 * Text-rendering benchmark: spawns NumberOfNPC yellow "@" labels, all at the origin, with either
 * TextMeshPro or the older TextMesh depending on SpawnType. This lets the cost of the two
 * renderers be compared.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples
{

    public class Benchmark03 : MonoBehaviour
    {

        /// <summary>
        /// 0 selects TextMeshPro; any other value selects TextMesh with TheFont.
        /// </summary>
        public int SpawnType;
        public int NumberOfNPC = 12;

        /// <summary>
        /// Read only in the TextMesh path, where it must be assigned.
        /// </summary>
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

                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);                 
                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {

                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // TextMesh draws with its renderer's material, so this is set to the font's
                    // own material to show that font's glyphs.
                    go.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }

    }
}
