/*
 * Component whose constructor, Start and Update are all empty.
 */
using UnityEngine;

public class MHUCheckBox : MonoBehaviour
{
    public MHUCheckBox()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
