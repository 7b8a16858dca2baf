/*
 * Attaches an enum type to a serialized field through enumType.
 */
using System;
using UnityEngine;

public class EnumArrayAttribute : PropertyAttribute
{
    public Type enumType;

    public EnumArrayAttribute(Type enumType)
    {
        this.enumType = enumType;
    }
}
