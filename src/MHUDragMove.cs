/*
 * Component whose constructor, Start and Update are all empty.
 */
using UnityEngine;

public class MHUDragMove : MonoBehaviour
{
    public MHUDragMove()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
