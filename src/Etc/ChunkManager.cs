/*
 * Builds a square grid of chunks once in Awake: chunkAmount squared copies of ChunkContainer are
 * parented here, scaled, given a ChunkScript, placed by index, then asked to record the rendered
 * objects they overlap.
 */
using UnityEngine;

public class ChunkManager : MonoBehaviour
{
    public MonoBehaviour chunkScript;
    public int chunkAmount = 5;
    public float chunkSize = 27;
    public Vector3 corner = new Vector3(30,0,60);

    public GameObject ChunkContainer;
    void Awake()
    {
        ChunkLogic();
    }
    void ChunkLogic()
    {
        //total amount of chunks
        for(int i = chunkAmount * chunkAmount,j = 0;j < i; j++)
        {
            GameObject chunkInstance = Instantiate(ChunkContainer);
            chunkInstance.transform.SetParent(transform);
            chunkInstance.name = "Chunk_" + j;

            chunkInstance.transform.localScale = new Vector3(chunkSize,chunkSize*5,chunkSize);
            chunkInstance.AddComponent<ChunkScript>();
            
           
            ChunkPlace(chunkInstance,j);
            // Runs after ChunkPlace and the scaling, since the overlap box is taken from the chunk
            // collider's bounds.
            chunkInstance.GetComponent<ChunkScript>().FindObjectsInChunk();
            CheckChunkVisibility(chunkInstance);

        }
    }
    void ChunkPlace(GameObject chunk, int index)
    {
        // Index fills cells row-first: with chunkAmount 5, index 7 gives row 2, col 1, so x is
        // corner.x - 54 and z is corner.z - 27.
        int row = index % chunkAmount;
        int col = index / chunkAmount;

        Vector3 chunkPos = new Vector3(corner.x - (row*chunkSize),corner.y,corner.z - (col*chunkSize));
     
        chunk.transform.position = chunkPos;
    }
    bool CheckChunkVisibility(GameObject chunk)
    {
        return true;
    }
}
