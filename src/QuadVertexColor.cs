/*
 * Builds and owns one four-vertex quad mesh in the local XY plane whose size, anchor point and
 * vertex colors can be changed at runtime or in the editor. Awake creates the Colors indexer and
 * the mesh. The anchor and size setters rebuild the positions, while the color setter and the
 * indexer rewrite only the vertex colors. One uniform color is used until a single vertex is set
 * through the indexer, and setting color switches back to uniform.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent (typeof(MeshRenderer))]
public class QuadVertexColor : MonoBehaviour {
	
	// アンカー.
   	public enum Anchor {
    	/// <summary>
    	/// Bits 0-1 hold the horizontal position (0 left, 1 center, 2 right) and bits 2-3 the
    	/// vertical one (0 upper, 1 middle, 2 lower), which is how UpdateVertices decodes them;
    	/// kLowerRight is 0x0a, so x is 2 and y is 2.
    	/// </summary>
    	kUpperLeft,
    	kUpperCenter,
    	kUpperRight,
    	kMiddleLeft  = 0x04,
    	kMiddleCenter = 0x05,
    	kMiddleRight = 0x06,
    	kLowerLeft = 0x08,
    	kLowerCenter  = 0x09,
    	kLowerRight = 0x0a,
  	};

	// 頂点カラー.
	public class Colors
	{
		public Colors (QuadVertexColor target) 
		{
			target_ = target;
		}

		public Color32 this[int index]
		{
			get
			{
				return target_.colors_[index];
			}
			set
			{
				target_.colors_[index] = value;
				// Marks the colors as per-vertex, so the next UpdateColor keeps this value instead
				// of overwriting all four entries with color_.
				target_.multi_color_ = true;
				target_.UpdateColor();
			}
		}
		
		// 対象.
		private QuadVertexColor target_;
	}
	
	public Anchor anchor
	{
		get
		{
			return anchor_;
		}
		set
		{
			anchor_ = value;
			UpdateVertices();
		}
	}
	
	public Vector2 size
	{
		get
		{
			return size_;
		}
		set
		{
			size_ = value;
			UpdateVertices();
		}
	}
	
	public Color32 color
	{
		get
		{
			return color_;
		}
		set
		{
			color_ = value;
			multi_color_ = false;
			UpdateColor();
		}
	}
	
	public Colors colors
	{
		get
		{
			return colors_class_;
		}
	}
	
	void Awake () 
	{
		colors_class_ = new Colors(this);
		CreateMesh();
	}
	
	void OnDestroy()
	{
		if (mesh_) {
			// The mesh made in CreateMesh belongs to this component, so it is destroyed together
			// with it.
			Destroy(mesh_);
			mesh_ = null;
		}
		vertices_ = null;
		triangles_ = null;
		colors_ = null;
	}
	
	// 追加.
	public static QuadVertexColor AddComponent(GameObject obj)
	{
		QuadVertexColor result = obj.AddComponent<QuadVertexColor>();
		// The loaded material is put on the object's renderer, so the quad draws with it.
		Material vertex_color_material = Resources.Load ("Materials/VertexColorOnly", typeof(Material)) as Material;
		obj.renderer.material = vertex_color_material;
		return result;
	}
	
	// プライベート.
	private void CreateMesh()
	{
	   	MeshFilter mesh_filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
	   	mesh_ = new Mesh();
		// Keeps the generated mesh out of the saved scene, since Awake rebuilds it from the
		// serialized fields.
		mesh_.hideFlags = HideFlags.DontSave;
		mesh_filter.mesh = mesh_;
		UpdateMesh();
	}
	
	public void UpdateMesh()
	{
		UpdateVertices();
		UpdateColor();
	}
	
	private void UpdateVertices()
	{
		if (mesh_ != null) {
		    float left = 0.0f;
		    float upper = 0.0f;
		    // Example: kMiddleCenter (0x05) with size (2, 1) gives x 1 and y 1, so left is -1 and
		    // upper is -0.5, and the quad spans -1..1 by -0.5..0.5 around the transform origin.
		    int x_type = ((int)anchor_) & 0x03;
		    int y_type = (((int)anchor_)>>2) & 0x03;
		    if (x_type == 0x02) {
		        left = -size_.x;
		    } else if (x_type == 0x01) {
		        left = -size_.x/ 2;
		    }
		    if (y_type == 0x00) {
		        upper = -size_.y;
		    } else if (y_type == 0x01) {
		        upper = -size_.y / 2;
		    }

		    // Vertex 0 is the minimum corner; vertex 1 adds the width, vertex 2 adds the height
		    // and vertex 3 is the opposite corner, and triangles 0-1-2 and 3-2-1 cover all four.
		    vertices_[0] = new Vector3(left, upper, 0.0f);
		    vertices_[1] = new Vector3(vertices_[0].x + size_.x, vertices_[0].y, 0.0f);
		    vertices_[2] = new Vector3(vertices_[0].x, vertices_[0].y + size_.y, 0.0f);
		    vertices_[3] = new Vector3(vertices_[1].x, vertices_[2].y, 0.0f);
		    
		    mesh_.Clear();
		    mesh_.vertices = vertices_;
		    mesh_.triangles = triangles_;
		    mesh_.colors32 = colors_;
		}
	}
	
	private void UpdateColor()
	{
		if (mesh_ != null) {
			if (multi_color_ == false) {
				for (int i = 0; i < colors_.GetLength(0); ++i) {
				    colors_[i] = color_;
				}
			}
			mesh_.colors32 = colors_;
		}
	}
	
	// メンバー.
    [SerializeField] private bool multi_color_ = false;
    /// <summary>
    /// Defaults give a white 1 by 1 quad centered on the origin.
    /// </summary>
    [SerializeField] private Anchor anchor_ = Anchor.kMiddleCenter;
    [SerializeField] private Vector2 size_ = Vector2.one;
    [SerializeField] private Color32 color_ = new Color32(0xff, 0xff, 0xff, 0xff);
    [SerializeField] private Color32[] colors_ = new Color32 [4];
    private Mesh mesh_;
    private Vector3[] vertices_ = new Vector3 [4];
    private int[] triangles_ = new int [] {
        0, 1, 2,
        3, 2, 1,
    };
    private Colors colors_class_;
}
