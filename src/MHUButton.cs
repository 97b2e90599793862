/*
 * Plain class with only an empty constructor and no behaviour.
 */
using UnityEngine;

public class MHUButton
{
    public MHUButton()
    {
    }
}
