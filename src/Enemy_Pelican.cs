/*
 * Moves a living pelican enemy left while its height follows a sine wave. Start randomizes the
 * starting phase and the speed, and during fever both the leftward speed and the wave rate double.
 */
using UnityEngine;

public class Enemy_Pelican : EnemyCtrl
{
	float phase;
	public float Speed = 1.0f;
	public float PhasePeriod = 3.0f;
	public float Amplifier = 4.0f;

	// Use this for initialization
	void Start ()
	{
		phase = Random.Range (0, 2.0f * Mathf.PI);
		Speed = Random.Range (6.0f, 12.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ES == EnemyState.Alive) {
			if (GameManager.Instance.IsFever ()) {
				transform.Translate (Vector3.left * Speed * 2.0f * Time.deltaTime);
				phase += 2.0f * Mathf.PI / (PhasePeriod) * 2.0f * Time.deltaTime;
			} else {
				transform.Translate (Vector3.left * Speed * Time.deltaTime);
				phase += 2.0f * Mathf.PI / (PhasePeriod) * Time.deltaTime;
			}

			Vector3 pos = transform.position;
			// The height is set outright rather than added, so the wave is centred on y = 0. For
			// example, Amplifier 4 keeps the pelican between -4 and 4.
			pos.y = Mathf.Sin (phase) * Amplifier;
			transform.position = pos;
		}
	}
}
