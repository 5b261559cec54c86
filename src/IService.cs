/*
 * Contract for a service that exposes one parameterless Initization method.
 */
using UnityEngine;

public interface IService
{
	void Initization();
}
