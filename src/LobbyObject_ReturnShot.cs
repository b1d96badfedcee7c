/*
 * Start and Update have empty bodies.
 */
using UnityEngine;

public class LobbyObject_ReturnShot : MonoBehaviour
{
	private void Start()
	{

	}

	private void Update()
	{

	}
}
