/*
 * Instantiates prefabs loaded from Resources for hairdressers, washers, clients, cut hair and hair
 * styles. The integer value of an enum picks the prefab path, so each enum member needs a matching
 * asset. Resources.Load gives null for a missing path, and Instantiate then fails. Hair styles are
 * also tinted by level.
 */
using Game.Play;
using UnityEngine;

public class GameFactory
{
   
   public static GameObject InitHairdresser(HairdresserType type, Transform pos, Transform parent = null)
   {
       var hairdresserType = type;//胖瘦高矮造型
       // For a type whose value is 2, this loads "Hairdresser/Hairdresser2".
       var resources = Resources.Load($"Hairdresser/Hairdresser{(int) hairdresserType}") as GameObject;
       var hairdresser = Object.Instantiate(resources, parent);
       hairdresser.transform.position = pos.position;
       // Every hairdresser faces world -X, whatever the rotation of the anchor.
       hairdresser.transform.forward = Vector3.left;
       return hairdresser;
   }
   public static GameObject InitWasher(Transform parent = null)
   {
       var resources = Resources.Load("Washer/Washer") as GameObject;
       var washer = Object.Instantiate(resources);
       // With worldPositionStays false, the prefab keeps its local position, rotation and scale
       // under the new parent.
       washer.transform.SetParent(parent, false);
       return washer;
   }

   public static GameObject InitClient(ClientType type, Transform pos, Transform parent = null)
   {
       var resources = Resources.Load($"Clients/Client{(int)type}") as GameObject;
       var client = Object.Instantiate(resources, parent);
       client.transform.position = pos.position;
       return client;
   }

   public static GameObject InitHairs(Transform pos, Transform parent = null)
   {
       var resources = Resources.Load("CutHairs") as GameObject;
       var hairs = UnityEngine.Object.Instantiate(resources);
       // The hair is parented to pos, not to parent, and sits half a unit below the pivot of pos.
       hairs.transform.SetParent(pos);
       Vector3 newPos = Vector3.zero;
       newPos.y -= 0.5f;
       hairs.transform.localPosition = newPos;
       return hairs;
   }

    /// <summary>
    /// 创建某一个特定Level的发型
    /// </summary>
    public static GameObject InitHairStyle(HairType type, int hairLevel, Transform parent, Material material)
    {
        // Indexed by hair level: levels 0 to 4 use these tints.
        Color32[] hairLevelColors = new[]
        {
            new Color32(20,20,32,255), 
            new Color32(100,60,24,255),
            new Color32(21,157,153,255),
            new Color32(255,213,15,255),
            new Color32(249,120,80,255),
            new Color32(255,255,255,255)
        };
        var resources = Resources.Load($"HairStyle/hair{(int) type}") as GameObject;
        var hair = Object.Instantiate(resources, parent);
        if(material != null)
            hair.GetComponent<Renderer>().material = material;
        // Level 5 keeps the material's own color; a level below 0 or above 5 throws at the array
        // index.
        if (hairLevel != 5)
        {
            hair.GetComponent<Renderer>().material.SetColor("_Color",hairLevelColors[hairLevel]);
        }
        return hair;
    }
    
}
