/*
 * Declares PromoIcon, a MonoBehaviour with no members.
 */
using UnityEngine;

namespace Script.UI.Shop.Promos
{
	public class PromoIcon : MonoBehaviour
	{
	}
}
