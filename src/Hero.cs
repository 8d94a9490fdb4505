/*
 * Declares a Unit subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Hero : Unit
{
}
