/*
 * Clones each overlay prefab once under a persistent manager, keys the clones by prefab name and
 * drives their show and hide animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverlayManager : MonoBehaviour {
	public BaseOverlay[] m_arrOverlays;
	
	private static OverlayManager instance;
	private Dictionary<string, BaseOverlay> m_arrOverlayInstances;
	
	public static OverlayManager GetInstance() {
		return instance;
	}
	
	void Start() {
		if(instance != null) {
			DestroyImmediate(this);
			return;
		}
		
		instance = this;
		
		m_arrOverlayInstances = new Dictionary<string, BaseOverlay>();
		
		foreach(BaseOverlay overlay in m_arrOverlays) {
			GameObject oInstance = Instantiate(overlay.gameObject) as GameObject;
			// Reusing the prefab name drops Unity's (Clone) suffix, so callers look overlays up by
			// the prefab's own name. Two prefabs with the same name make Add throw.
			oInstance.name = overlay.gameObject.name;
			oInstance.transform.parent = gameObject.transform;
			m_arrOverlayInstances.Add(oInstance.name, oInstance.GetComponent<BaseOverlay>());
		}
		
		DontDestroyOnLoad(this);
		
		SetVisible(false);
	}
	
	public void SetVisible(bool visible, string name) {
		if(!m_arrOverlayInstances.ContainsKey(name)) return;
		
		// Animates only on a state change. Unknown names are ignored here, while GetOverlay and
		// IsVisible throw KeyNotFoundException for them.
		if(m_arrOverlayInstances[name].IsVisible() != visible) {
			if(visible) {
				m_arrOverlayInstances[name].AnimateIn();
			} else {
				m_arrOverlayInstances[name].AnimateOut();
			}
		}
	}
	
	public void SetVisible(bool visible) {
		foreach(string key in m_arrOverlayInstances.Keys) {
			SetVisible(visible, key);
		}
	}
	
	public GameObject GetOverlay(string name) {
		return m_arrOverlayInstances[name].gameObject;
	}
	
	public bool IsVisible(string name) {
		BaseOverlay overlay = m_arrOverlayInstances[name];
		return overlay.IsVisible();
	}
	
	public void ScreenResized() {
		foreach(BaseOverlay overlay in m_arrOverlayInstances.Values) {
			overlay.ScreenResized();
		}
	}
}
