// Stand-in for the EZ GUI asset: UIProgressBar, a bar filled to Value (0 to 1).
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public float Value;
}
