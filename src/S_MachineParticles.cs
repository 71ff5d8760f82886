using UnityEngine;

public class S_MachineParticles : MonoBehaviour
{
	public ParticleSystem machineParticle;
		
	public void EnableEmission()
	{
		// Play is only called when the system is not playing, so repeated calls do not restart
		// emission.
		if (!machineParticle.isPlaying)
			machineParticle.Play();
	}
	
	public void DisableEmission()
	{
		machineParticle.Stop();
	}
}
