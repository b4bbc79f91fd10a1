// Stand-in for Easy Touch Controls (ETCJoystick.onMove, ETCInput axis transforms): written from this project's
// callers, not the real code. A host moves the stick with joystick.onMove.Invoke(direction).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    [Serializable]
    public class OnMoveHandler : UnityEvent<Vector2>
    {
    }

    public OnMoveHandler onMove = new OnMoveHandler();
}

public static class ETCInput
{
    private static readonly Dictionary<string, Transform> axisTransforms = new Dictionary<string, Transform>();

    static ETCInput()
    {
        EngineLoop.OnReset += () => axisTransforms.Clear();
    }

    public static void SetAxisDirecTransform(string axisName, Transform transform)
    {
        axisTransforms[axisName] = transform;
    }

    // Null when no transform was set for the axis.
    public static Transform GetAxisDirecTransform(string axisName)
    {
        Transform transform;
        return axisTransforms.TryGetValue(axisName, out transform) ? transform : null;
    }
}
