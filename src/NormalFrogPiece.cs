using UnityEngine;

/// <summary>
/// The plain frog: it eats and jumps, with no power of its own.
/// </summary>
[AddComponentMenu("JMF/Pieces/NormalFrogPiece")]
public class NormalFrogPiece : FrogPiece
{
}
