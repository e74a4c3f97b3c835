/*
 * Tracks a character's health. TakeDamage subtracts with no floor and raises TakeDamageEvent;
 * AddHealth caps the result at MaxHealth.
 */
using UnityEngine;
using UnityEngine.Events;

public class SPHealthScript : MonoBehaviour
{
    public float health = 100, MaxHealth = 100;
    public UnityEvent TakeDamageEvent = new UnityEvent();

    public void TakeDamage(float damage, string attackerTag, string weaponName)
    {
        health -= damage;
        Debug.Log(name + " takes " + damage + " damage (" + attackerTag + " " + weaponName + "), health " + health);
        TakeDamageEvent.Invoke();
    }

    public void AddHealth(int amount)
    {
        health = Mathf.Min(health + amount, MaxHealth);
        Debug.Log(name + " gains " + amount + " health, health " + health);
    }
}
