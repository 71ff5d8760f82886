using UnityEngine;

public class S_MachineParticles : MonoBehaviour
{
	public ParticleSystem machineParticle;
		
	public void EnableEmission()
	{
		// Play is only called when the system has no live particles, so repeated calls do not
		// restart emission.
		if (!machineParticle.IsAlive())
			machineParticle.Play();
	}
	
	public void DisableEmission()
	{
		machineParticle.Stop();
	}
}
