/*
 * Declares a mob type that adds nothing to its MobBehaviour base.
 */
using UnityEngine;

public class Ai_monster_2 : MobBehaviour
{
}
