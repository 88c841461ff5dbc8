/*
 * At Start, the meshes of every MeshFilter under this object, its own included, are merged into
 * one new mesh on this object's MeshFilter. Each part keeps its placement through its
 * localToWorldMatrix, and each source object is deactivated.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class CombineMesh : MonoBehaviour {

    // Use this for initialization
    void Start () {
        //сбор стенок в меш
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;


            meshFilters[i].gameObject.SetActive(false);
       
        }
        
         transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true,true);
        // GetComponentsInChildren also returns this object's own filter, so the loop deactivated
        // this object too; this turns it back on.
        gameObject.SetActive(true);
    }

}
