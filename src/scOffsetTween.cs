/*
 * Animates the offset and tiling of named textures on this object's material, moving each one
 * linearly from its begin value to its end value over its own duration. The tween restarts from
 * the begin values on enable, on disable and, when IsLoop is set, after LoopTime. Setting
 * ResimulateNow restarts the surrounding particle systems together with every tween under this
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class scOffsetTween : MonoBehaviour {
	
	[System.Serializable]
	public class TextureSettings{
		public bool OffSetWorking;
		public float Time_Offset;
		public Vector2 Offset_begin;
		public Vector2 Offset_end;
		
		public bool TillingWorking;
		public float Time_Tilling;
		public Vector2 Tilling_begin;
		public Vector2 Tilling_end;
		
		public string TextureName; 
	}
	
	public bool IsLoop;
	public float LoopTime;
	float accumtime = 0;
	
	
	public bool ResimulateNow = false;
	
	public List<TextureSettings> TextureList;
	
	Renderer r;
	Material m;
	void Awake ()
	{
		
	}
	void Start ()
	{
		r = GetComponent<Renderer>();
		if(r != null){
			// Renderer.material gives this renderer its own material instance. OnEnable runs
			// before Start, so the first Reset only zeroes the timer.
			m = r.material;
		}
	}
	
	void OnEnable(){
		Reset ();
	}
	void OnDisable(){
		Reset ();
	}
	
	void Reset(){
		accumtime = 0;
		if(m != null){
			foreach( TextureSettings t in TextureList){
				if(t.OffSetWorking){
					m.SetTextureOffset(t.TextureName, t.Offset_begin);
				}
				if(t.TillingWorking){
					m.SetTextureScale(t.TextureName, t.Tilling_begin);
				}
			}
		}
	}
	
	void Update ()
	{
		if(m != null){
			accumtime += Time.deltaTime;
			foreach( TextureSettings t in TextureList){
				if(t.OffSetWorking){
					// The fraction is not clamped: with Time_Offset 2 and accumtime 3, the offset
					// is begin plus 1.5 times the span, so values run past the end until a loop
					// Reset.
					m.SetTextureOffset(t.TextureName, t.Offset_begin + (t.Offset_end - t.Offset_begin)*accumtime/t.Time_Offset);
				}
				if(t.TillingWorking){
					m.SetTextureScale(t.TextureName, t.Tilling_begin + (t.Tilling_end - t.Tilling_begin)*accumtime/t.Time_Tilling);
				}
			}
			
			if(IsLoop && accumtime > LoopTime){
				Reset ();
			}
			
			if(ResimulateNow){
				ResimulateNow = false;
				Transform t = this.transform;
				Transform top = t;
				t = t.parent;
				
				// Climbs while each parent has a ParticleSystem, so top ends at the highest object
				// in that unbroken chain.
				while(t!=null && t.GetComponent <ParticleSystem>()!=null){
					top = t;
					t = t.parent;
				}
				
				var ps = top.GetComponentsInChildren<ParticleSystem>();
				
				var scs = GetComponentsInChildren<scOffsetTween>();
				foreach( var p in ps){
					p.Stop();
					p.Play();
				}
				
				foreach( var s in scs){
					s.Reset();
				}
			}
		}
	}
	
	
	public static List<T> GetComponentsInChildrenRecusively<T> (Component c ,bool includeinactive = false, List <T> usethis = null) where T:Component{
		return  GetComponentsInChildrenRecusively <T>(c.gameObject, includeinactive, usethis);
	}

	/// <summary>
	/// Collects T components on g and all of its descendants depth-first into usethis, so one list
	/// can be reused. includeinactive filters only by each object's own activeSelf, and children of
	/// inactive objects are still visited.
	/// </summary>
	public static List<T> GetComponentsInChildrenRecusively<T> (GameObject g,bool includeinactive = false, List <T> usethis = null) where T:Component{
		if(usethis==null) usethis = new List<T>();
		if(g!=null){
			Transform t = g.transform;
			var cs = t.GetComponents<T>();
			
			foreach( var c in cs){
				if(includeinactive || c.gameObject.activeSelf)
					usethis.Add(c);
			}
			
			foreach(Transform child in t){
				GetComponentsInChildrenRecusively <T>(child.gameObject, includeinactive, usethis);
			}
		}
		return usethis;
	}
}
