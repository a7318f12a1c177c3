// Stand-in for the EZ GUI asset: SpriteText, a text label (nothing is drawn).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text;
}
