/*
 * Declares category10 as a class with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class category10
{

}
