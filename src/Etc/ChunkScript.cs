/*
 * Records which objects with a MeshRenderer overlap this chunk's BoxCollider bounds; each call
 * replaces the list, and a BoxCollider on the same object is required.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChunkScript : MonoBehaviour
{
    public List<GameObject> objectsInChunk;
    //see what objects are inside of chunk
    public void FindObjectsInChunk()
    {
        objectsInChunk = new List<GameObject>();
    
        BoxCollider bc = GetComponent<BoxCollider>();
        Collider[] colliders = Physics.OverlapBox(bc.bounds.center, bc.bounds.extents,Quaternion.identity);

        foreach(Collider c in colliders)
        {
            if(c.GetComponent<MeshRenderer>() != null)
            {
                objectsInChunk.Add(c.gameObject);
            }
           
        }
    }
}
