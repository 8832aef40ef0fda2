/*
 * Player-side shotgun: a left click fires three bullets per shell while a pump coroutine locks
 * firing for 0.4 s, and a click with no shells plays an empty sound and locks for 0.5 s. Picking
 * up a buckshot object first grants the weapon with 4 shells and switches PlayerShooting, then
 * adds 3 per later pickup, with text labels tracking the reserve.
 */
using UnityEngine;
using TMPro;

public class Shotgun : MonoBehaviour
{
	public GameObject bulletPrefab;

	public GameObject ammoIcon;

	public Transform firePoint;
	public Transform firePoint1;
	public Transform firePoint2;

	public float timeBetweenShooting = .01f, bulletForce = 100f;

	/// <summary>
	/// Cleared by each shot or empty click and restored by Pump or ShotReset; it gates both
	/// branches in Update.
	/// </summary>
	bool readyToShoot = true;

	public bool hasShotgun;
	public bool canShootShotgun;

	public int buckshotReserve;

	public TextMeshProUGUI AmmoChart, AmmoReserveChart;

	public AudioClip pump, gunshot, ammoPickup, empty;

	public AudioSource audioSource;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Mouse0) && readyToShoot && buckshotReserve > 0 && canShootShotgun == true)
		{
			Shoot();
		}
		// Runs after the shoot check in the same frame; Shoot clears readyToShoot, so a firing
		// click never also plays the empty sound.
		if (Input.GetKeyDown(KeyCode.Mouse0) && readyToShoot && buckshotReserve == 0 && canShootShotgun == true)
		{
			// Volume is raised for the empty click and set to 0.4 by ShotReset 0.5 s later.
			audioSource.volume = 0.69f;
			audioSource.PlayOneShot(empty);
			readyToShoot = false;
			Invoke("ShotReset", 0.5f);
		}
	}

    private void OnCollisionEnter2D(Collision2D col)
    {
		// Pickups are refused above 15 shells, so later pickups top the reserve out at 18 (15 +
		// 3).
		if (col.gameObject.tag == "Buckshot" && buckshotReserve <= 15)
		{

			col.gameObject.GetComponent<DestroyObject>().Kill();

			if (hasShotgun == false)
            {
				buckshotReserve = buckshotReserve + 4;
				hasShotgun = true;
				ammoIcon.SetActive(true);
				gameObject.GetComponent<PlayerShooting>().ChangeWeapon();
			}

            else
            {
				audioSource.PlayOneShot(ammoPickup);
				buckshotReserve = buckshotReserve + 3;
			}
				
			AmmoReserveChart.text = buckshotReserve.ToString();

		}
	}

    void Shoot()
	{
		audioSource.PlayOneShot(gunshot);

		StartCoroutine(Pump());

		readyToShoot = false;

		// All three bullets start at firePoint's position; only their rotations and push
		// directions come from the three fire points.
		GameObject bullet = Instantiate(bulletPrefab, firePoint.position, firePoint.rotation);
		GameObject bullet1 = Instantiate(bulletPrefab, firePoint.position, firePoint1.rotation);
		GameObject bullet2 = Instantiate(bulletPrefab, firePoint.position, firePoint2.rotation);

		bullet.GetComponent<Rigidbody2D>().AddForce(firePoint.up * bulletForce, ForceMode2D.Force);
		bullet1.GetComponent<Rigidbody2D>().AddForce(firePoint1.up * bulletForce, ForceMode2D.Force);
		bullet2.GetComponent<Rigidbody2D>().AddForce(firePoint2.up * bulletForce, ForceMode2D.Force);

		// One shell per shot, even though three bullets fly.
		buckshotReserve -= 1;

		UpdateAmmo();
	}

	System.Collections.IEnumerator Pump()
    {
		// Pump sound after 0.1 s, firing reopened 0.3 s later, 0.4 s after the shot in total.
		yield return new WaitForSeconds(0.1f);

		audioSource.PlayOneShot(pump);

		yield return new WaitForSeconds(0.3f);

		readyToShoot = true;
    }

	private void ShotReset()
    {
		audioSource.volume = 0.4f;

		readyToShoot = true;
    }

	public void UpdateAmmo()
	{
		AmmoChart.text = "Buckshot: " + buckshotReserve.ToString();

		AmmoReserveChart.text = buckshotReserve.ToString();
	}
}
