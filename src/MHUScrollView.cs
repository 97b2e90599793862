using UnityEngine;

/// <summary>
/// Empty placeholder component with no behaviour yet.
/// </summary>
public class MHUScrollView : MonoBehaviour
{
    public MHUScrollView()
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
