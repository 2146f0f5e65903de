/*
 * Plain data for one scenario liability, which liabilitiesManager reads and updates.
 */
using UnityEngine;

public class liabilityObj : MonoBehaviour
{
    public string liabilityName;
    public string liabilityType;
    public int liabilityValue;
    public int liabilityOwnedAmount;
}
