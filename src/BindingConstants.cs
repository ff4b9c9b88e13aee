/*
 * Holds one compile-time boolean constant, WorldTransformStaysSame, which is set to false.
 */
using UnityEngine;

public static class BindingConstants
{
    public const bool WorldTransformStaysSame = false;
}
