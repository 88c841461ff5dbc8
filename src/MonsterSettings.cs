/*
 * Static values shared across scenes: Damage 1, Healf 5, Coins 1.
 */
using UnityEngine;

public class MonsterSettings : MonoBehaviour {
    


    
public static int Damage = 1;
public static int Healf = 5;
public static int Coins = 1;

}
