/*
 * Panel subtype adding no members; only its type sets it apart.
 */
using UnityEngine;

public class JPMEmptyPanel : Panel
{
}
