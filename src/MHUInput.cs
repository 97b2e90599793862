/*
 * Component with an empty constructor, Start and Update.
 */
using UnityEngine;

public class MHUInput : MonoBehaviour
{
    public MHUInput()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
