/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using Vectrosity;
using Effect;

public class CShopTrophy : MonoBehaviour
{
}
