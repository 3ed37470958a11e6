/*
 * Declares a Statistics class that has no fields or methods.
 */
using UnityEngine;

public class Statistics
{

}
