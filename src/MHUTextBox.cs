using UnityEngine;

/// <summary>
/// Empty placeholder component with no behaviour yet.
/// </summary>
public class MHUTextBox : MonoBehaviour
{
    public MHUTextBox()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
