/*
 * Sets a particle system's start lifetime each frame from the loudness of the current music, and
 * runs only after level 2 is loaded. AnalyzeSound reads 1024 output samples, takes their RMS and
 * converts it to decibels against 0.1; Update maps that to a lifetime.
 */
using UnityEngine;

public class S_BreakingBadController : MonoBehaviour {

	public ParticleSystem breakingBadParticle;

	private float rmsValue;
	private float dbValue;

	private float[] samples;
	private int qSamples = 1024;
	private float refValue = 0.1f;
	
	void Start () {
		samples = new float[qSamples];
		breakingBadParticle.enableEmission = true;
	}

	private bool AnalyzeSound(){
		AudioObject breakingBadAudioObj = AudioController.GetCurrentMusic();
		if(breakingBadAudioObj == null) {
			return false;
		}

		breakingBadAudioObj.audio.GetOutputData(samples, 0);
		int i = 0;
		float sum = 0;

		for(i=0; i < qSamples; i++){
			sum += samples[i] * samples[i];
		}

		rmsValue = Mathf.Sqrt(sum/qSamples);
		// Decibels relative to refValue, floored at -160 so silence (RMS 0, log of 0) does not
		// leave negative infinity.
		dbValue = 20 * Mathf.Log10(rmsValue/refValue);

		if(dbValue < -160) {
			dbValue = -160;
		}

		return true;
	}
	
	void Update () {
		if(!AnalyzeSound()) {
			return;
		}
		// Louder means shorter, clamped to 1.5–6 s: 5 dB gives 15/5 = 3; 10 dB or more gives 1.5;
		// 0 dB or below divides by 0, which is infinity, so the result is 6.
		breakingBadParticle.startLifetime = Mathf.Min(Mathf.Max(1.5f,15f/Mathf.Max(0, dbValue)), 6);
	}

	private void OnLevelWasLoaded(int level) {
		if(level == 2) {
			enabled = true;
		}
		else {
			enabled = false;
		}
	}
}
