/*
 * Component whose Start and Update are empty, so attaching it does nothing.
 */
using UnityEngine;

public class ThreadGenMesh : MonoBehaviour
{
    private void Start()
    {

    }

    void Update()
    {

    }
}
