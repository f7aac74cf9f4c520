/*
 * Declares a separate component type that adds nothing to P_ObjectPool.
 */
using UnityEngine;

public class U_CBPool : P_ObjectPool {}
