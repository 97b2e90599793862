using UnityEngine;

/// <summary>
/// Empty placeholder component with no behaviour yet.
/// </summary>
public class MHULabel : MonoBehaviour
{
    public MHULabel()
    {
    }
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
    }
}
