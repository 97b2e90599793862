using UnityEngine;

public class MHSetGameObjectScale : MHGameObject
{
    // Use this for initialization
    void Start()
    {
        // Only x is scaled, stretching width to the screen ratio while height and depth stay
        // unchanged.
        getTransform.localScale = new Vector3(MHSystem.getWHScale(), 1.0f, 1.0f);
    }
}
