/*
 * Lists twenty-one color names as an enum whose implicit values run from 0 (aqua) to 20 (yellow)
 * in declaration order.
 */
using UnityEngine;

public enum Colors
{
    aqua,
    black,
    blue,
    brown,
    cyan, 
    darkblue,
    fuchsia,
    green,
    grey,
    lightblue,
    lime,
    magenta,
    maroon,
    navy,
    olive,
    purple,
    red,
    silver,
    teal,
    white,
    yellow
}
