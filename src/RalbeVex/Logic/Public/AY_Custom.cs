/*
 * Declares an empty public class with no fields or methods.
 */
using UnityEngine;

namespace RalbeVex.Public
{
    public class AY_Custom
    {
    }
}
