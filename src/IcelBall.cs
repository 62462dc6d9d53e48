/*
 * Declares a type that adds no members to its BMRecycler base.
 */
using UnityEngine;

public class IcelBall : BMRecycler {
}
