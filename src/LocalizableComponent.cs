/*
 * Base MonoBehaviour with an empty virtual hook that subclasses override to react to language
 * changes.
 */
using UnityEngine;

public class LocalizableComponent : MonoBehaviour
{
	public virtual void OnLanguageChanged ()
	{
		
	}
}
