/*
 * Maps each of the four directions to its opposite. Invalid, or any other value, maps to Invalid.
 */
using UnityEngine;

public class DirectionHelpers
{
    public enum Direction
    {
        /// <summary>
        /// Invalid is zero, so a Direction left at its default value is Invalid.
        /// </summary>
        Invalid = 0,
        Left,
        Right,
        Up,
        Down,
    }

    public static Direction GetOppositeDirection(Direction toReverse)
    {
        switch (toReverse)
        {
            case Direction.Down:
                {
                    return Direction.Up;
                }
            case Direction.Left:
                {
                    return Direction.Right;
                }
            case Direction.Up:
                {
                    return Direction.Down;
                }
            case Direction.Right:
                {
                    return Direction.Left;
                }
        }//End Switch toReverse
        // Reached for Invalid or for any integer cast to Direction that matches no case.
        return Direction.Invalid;
    }
}
