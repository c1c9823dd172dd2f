/*
 * Draws a scrolling waveform line built from the audio of the AudioSources passed to
 * AddAudioSource. Each frame, Update first samples the clips into the ring buffer logs_, then
 * moves the vertices of a quad strip to follow that buffer. Start must call CreateMesh before
 * SetMaxLog and SetColor, because both write into mesh_. SetColor also needs the colour array that
 * SetMaxLog allocates. The buffer length and the number of quads both come from max_log_, so
 * changing it means calling SetMaxLog, which rebuilds the mesh and clears the log.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene.Map {
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]
public class MapAudioWave : MonoBehaviour {
	/// <summary>
	/// Playback positions of one source: new_time_samples_ is the timeSamples read this frame and
	/// last_time_samples_ the one read the frame before. UpdateLog interpolates between the two.
	/// </summary>
	private class AudioSourceData {
		public AudioSource	source_;
		public int			last_time_samples_;
		public int			new_time_samples_;
	}

	//	メッシュ
	private Mesh mesh_;

	//	アウトプットのログ
	private float[] logs_;
	/// <summary>
	/// Next slot of logs_ to be written. Because logs_ is a ring, this is also the oldest entry,
	/// which UpdateLine draws at the left edge.
	/// </summary>
	private int log_index_;

	//	音源
	private LinkedList<AudioSourceData> audio_source_list_ = new LinkedList<AudioSourceData>();

	[SerializeField]	private float			line_width_ = 1.0f;		//	ラインの太さ
	[SerializeField]	private Color32			line_color_ = new Color32(255,255,255,255);	//	ラインの色
	[SerializeField]	private Vector2			scale_ = Vector2.one;	//	横幅と振幅
	/// <summary>
	/// Also the number of line points. The mesh holds max_log_*4 vertices.
	/// </summary>
	[SerializeField]	private int				max_log_ = 100;			//	1画面に描画されるサンプル数
	/// <summary>
	/// Seconds covered by one stored sample. At 0.01 with a 1/60 s frame, FloorToInt(0.0166/0.01)
	/// gives 1 sample for that frame.
	/// </summary>
	[SerializeField]	private float			time_devide_ = 0.01f;	//	何秒毎にサンプリングするか

//----------------------------------------------------
//	メソッド
//----------------------------------------------------
	void Start () {
		CreateMesh();
		SetMaxLog( max_log_ );
		SetColor( line_color_ );
	}

	void Update () {
		UpdateLog();
		UpdateLine();
	}

	void OnDestroy () {
		if( mesh_ ) {
			Destroy( mesh_ );
			mesh_ = null;
		}
	}

	//	音源の追加
	public void AddAudioSource( AudioSource source ) {
		// Both positions start at 0. The first UpdateLog therefore interpolates from sample 0 up
		// to the source's current timeSamples.
		AudioSourceData data = new AudioSourceData();
		data.source_			= source;
		data.last_time_samples_	= 0;
		data.new_time_samples_	= 0;
		audio_source_list_.AddLast( data );
	}

//----------------------------------------------------
//	Private
//----------------------------------------------------

	//	メッシュの作成
	private void CreateMesh() {
		MeshFilter mesh_filter = GetComponent<MeshFilter>();
		mesh_ = new Mesh();
		// DontSave keeps the runtime mesh out of saved scenes, so OnDestroy destroys it
		// explicitly.
		mesh_.hideFlags = HideFlags.DontSave;
		mesh_filter.mesh = mesh_;
	}

	/// <summary>
	/// Gives each point 4 vertices but builds triangles only for point_count-1 segments, each quad
	/// as (0,1,2) and (3,2,1). For 100 points this is 400 vertices, 99 quads and 594 indices. A
	/// point_count of 1 yields no triangles.
	/// </summary>
	private void CreateMeshBuffer( int point_count) {
		// Clearing first stops the old triangle indices from referring to vertices outside the
		// newly sized vertex array.
		mesh_.Clear();
		mesh_.vertices = new Vector3[point_count*4];
		mesh_.colors32 = new Color32[point_count*4];

		int[] triangles = new int[(point_count-1)*6];
		int list_index = 0;
		int vertex_index = 0;
		while( list_index < triangles.Length ) {
			triangles[list_index+0] = vertex_index+0;	//	左上
			triangles[list_index+1] = vertex_index+1;	//	左下
			triangles[list_index+2] = vertex_index+2;	//	右上
			triangles[list_index+3] = vertex_index+3;	//	右下
			triangles[list_index+4] = vertex_index+2;	//	右上
			triangles[list_index+5] = vertex_index+1;	//	左下

			list_index += 6;
			vertex_index += 4;
		}
		mesh_.triangles = triangles;
	}

	/// <summary>
	/// Reads the colour array, fills it, then assigns it back in one step so the mesh receives the
	/// change.
	/// </summary>
	private void SetColor( Color32 color ) {
		Color32[] colors = mesh_.colors32;
		for( int i = 0; i < colors.Length; i++ ) {
			colors[i] = color;
		}
		mesh_.colors32 = colors;
	}

	private void SetMaxLog( int max ) {
		max_log_ = max;
		CreateMeshBuffer( max_log_ );

		logs_ = new float[max_log_];
		ClearLog();
	}

	private void ClearLog() {
		for( int i = 0; i < logs_.Length; i++ ) {
			logs_[i] = 0.0f;
		}
	}

	//	ログを更新
	private void UpdateLog() {
		//	音源を確認
		LinkedListNode<AudioSourceData> node = audio_source_list_.First;
		// The next node is saved before the current one can be removed. Entries whose source
		// compares equal to null, including destroyed Unity objects, are dropped here.
		while( node != null ) {
			LinkedListNode<AudioSourceData> target = node;
			node = node.Next;

			if( target.Value.source_ != null ) {
				target.Value.last_time_samples_ = target.Value.new_time_samples_;
				target.Value.new_time_samples_ = target.Value.source_.timeSamples;
			} else {
				audio_source_list_.Remove( target );
			}
		}

		//	サンプル作成
		int sample_count = Mathf.FloorToInt( Time.deltaTime / time_devide_ );
		if( sample_count <= 0 ) sample_count = 1;

		for( int sample_index = 1; sample_index <= sample_count; sample_index++ ) {
			// rate runs from 1/n to 1, so the last sample lands exactly on new_time_samples_. With
			// last 1000, new 1600 and n=3, the samples read are 1200, 1400 and 1600.
			float rate = (float)sample_index/(float)sample_count;
			float output = 0.0f;
			int data_count = 0;
			foreach( var it in audio_source_list_ ) {
				if( it.source_.isPlaying ) {
					AudioClip clip = it.source_.clip;
					int sample = it.last_time_samples_ + Mathf.FloorToInt( ( it.new_time_samples_ - it.last_time_samples_ )*rate );
					// Positions at or past the clip length are skipped and add nothing.
					if( sample < clip.samples ) {
						//	ステレオ対策で、全チャンネルを取得してからサンプルを決めた方が良さそう…
						float[] data = new float[clip.channels];
						clip.GetData( data, sample );
						for( int i = 0; i < data.Length; i++ ) {
							// Only non-zero channel values are summed and counted, so data_count
							// counts channel values, not sources. A single stereo source with both
							// channels non-zero already reaches 2 and is clamped.
							if( data[i] != 0 ) {
								output += data[i];
								data_count++;
							}
						}
					}
				}
			}

			//	2つ以上のクリップが重なる場合は1.0fを超えることがあるので、-1~1に丸める
			if( data_count >= 2 ) {
				output = Mathf.Clamp( output, -1.0f, 1.0f );
			}

			//	ログを追加
			logs_[ log_index_ ] = output;
			log_index_++;
			if( log_index_ >= max_log_ ) {
				log_index_ = 0;
			}
		}
	}

	//	ライン描画の更新
	private void UpdateLine() {
		// At least two points are needed, because x_step divides by max_log_-1.
		if( max_log_ >= 2 ) {
			//	ログから実際にラインを引くサンプル(ただしまだ横幅が固定なので変更しないといけない)を作る
			Vector3[] vertices = mesh_.vertices;

			int list_index = 0;
			
			float half_width = line_width_/2.0f;
			float x = -scale_.x/2;
			float x_step = scale_.x/(max_log_-1);
			
			Vector3[] points = new Vector3[max_log_];
			// Starts at the oldest entry, so the newest sample ends up at x = +scale_.x/2.
			int log_index = log_index_;
			for( int i = 0; i < max_log_; i++ ) {
				points[i] = new Vector3( x, logs_[log_index]*scale_.y, 0.0f );
				x += x_step;
				
				log_index++;
				if( log_index >= max_log_ ) {
					log_index = 0;
				}
			}
			
			
			for( int i = 0; i < max_log_-1; i++ ) {
				Vector3 dir = points[i+1] - points[i];
				// The perpendicular of the segment; offsetting each end by ±normal*half_width
				// gives a band of constant thickness. For dir (1,0), normal is (0,-1). When two
				// points coincide, Normalize yields zero and the quad collapses to a line.
				Vector3 normal =  new Vector3( dir.y, -dir.x, 0.0f );
				normal.Normalize();
				normal *= half_width;

				//	2つのポイントを基に4つの頂点を配置する
				vertices[list_index+0] = points[i]  + normal;
				vertices[list_index+1] = points[i]  - normal;
				vertices[list_index+2] = points[i+1]+ normal;
				vertices[list_index+3] = points[i+1]- normal;

				list_index += 4;
			}

			mesh_.vertices = vertices;
		}
	}
}



}
