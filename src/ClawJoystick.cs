/*
 * Turns the joystick bone to the Euler angles stored for each ClawBaseState; the array has one
 * entry per enum value, indexed by the value's int.
 */
using DG.Tweening;
using System;
using UnityEngine;
using static ClawController;

public class ClawJoystick : MonoBehaviour
{
    [SerializeField]
    private Transform joystickBoneTransform;

    [EnumArray(typeof(ClawBaseState))]
    [SerializeField]
    private Vector3[] joystickPositions = new Vector3[Enum.GetValues(typeof(ClawBaseState)).Length];

    private void Update()
    {
    }

    public void setJoystickRotation(ClawBaseState state)
    {
        joystickBoneTransform.localRotation = Quaternion.Euler(joystickPositions[(int)state]);
    }
}
