/*
 * Declares a subclass of MHGameObject that adds no members.
 */
using UnityEngine;

public class MHDrawBoxCollider : MHGameObject
{
}
