/*
 * Component with an empty constructor, Start and Update.
 */
using UnityEngine;

public class MHUWidget : MonoBehaviour
{
    public MHUWidget()
    {
    }


    void Start()
    {

    }

    void Update()
    {
    }
}
