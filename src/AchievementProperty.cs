/*
 * An empty PropertyAttribute that carries no data; it only marks serialized fields.
 */
using UnityEngine;

public class AchievementProperty : PropertyAttribute
{
}
