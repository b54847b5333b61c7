using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;



[RequireComponent(typeof(dfPanel))]
public class MatchGridLineRenderer : MonoBehaviour {

	public Material LineMaterial;
	public Material NodePointMeshMaterial;
	public float LineWidth = 60.0f;
	public float NodePointMeshWidth = 60.0f;

	private MeshFilter LineMeshFilter{ get; set; }
	private MeshRenderer LineMeshRenderer { get; set; }
	private Mesh LineMesh { get; set; }

	private MeshFilter NodePointsMeshFilter { get; set; }
	private MeshRenderer NodePointsMeshRenderer { get; set; }
	private Mesh NodePointsMesh { get; set; }

	/// <summary>
	/// LinePoints and LinePointsGridCoord are parallel lists and must always be added to and
	/// removed from together at the same index.
	/// </summary>
	private List<Vector2> LinePoints { get; set; }
	private List<MatchGrid.MatchChainNodeCoord> LinePointsGridCoord { get; set; }
	private List<Vector3> LineVerticies { get; set; }
	private List<int> LineIndices { get; set; }
	private List<Vector2> LineUVs { get; set; }
	private List<Color32> LineVertColors { get; set; }

	private List<Vector3> NodePointsVerticies { get; set; }
	private List<int> NodePointsIndices { get; set; }
	private List<Vector2> NodePointsUVs { get; set; }
	private List<Color32> NodePointsVertColors { get; set; }

	private dfPanel OwningPanel { get; set; }
	private MatchGridRenderer ParentMatchGridRenderer { get; set; }


	/// <summary>
	/// LineMaterial and NodePointMeshMaterial are read here, so they must be assigned before this
	/// call. Later changes do not reach the child renderers.
	/// </summary>
	public void InitialiseMatchGridLineRenderer(MatchGridRenderer parentMatchGridRenderer) {
		if (parentMatchGridRenderer == null) {
			throw new System.InvalidOperationException( "Unable to find match Grid renderer" );
		}

		ParentMatchGridRenderer = parentMatchGridRenderer;

		LinePoints = new List<Vector2>();
		LinePointsGridCoord = new List<MatchGrid.MatchChainNodeCoord>();
		LineVerticies = new List<Vector3>();
		LineIndices = new List<int>();
		LineUVs = new List<Vector2>();
		LineVertColors = new List<Color32>();

		// Create a child object to add mesh rendering
		GameObject LineMeshRendererObj = new GameObject( "MatchGridLineRenderer" );

		// Set it as a child and have it use this gameobjects world space but one unit forward in Z
		LineMeshRendererObj.transform.parent = this.transform;
		LineMeshRendererObj.transform.localPosition = new Vector3( 0, 0, -1.0f );
		LineMeshRendererObj.transform.localScale = Vector3.one;

		// Match the layer of the panel so it renders correctly by default
		LineMeshRendererObj.layer = LayerMask.NameToLayer( "DFGUI UI" );

		// Add the mesh required for rendering the line controller texture in the correct position and layer
		LineMeshFilter = LineMeshRendererObj.AddComponent<MeshFilter>();
		LineMeshRenderer = LineMeshRendererObj.AddComponent<MeshRenderer>();

		// Set the material as the line renderer material - used to cut out and repsect the transparent texture
		LineMeshRenderer.sharedMaterial = LineMaterial;

		// Create an empty mesh for now
		LineMesh = new Mesh();
		LineMeshFilter.sharedMesh = LineMesh;


		// Node Points setup
		NodePointsVerticies = new List<Vector3>();
		NodePointsIndices = new List<int>();
		NodePointsUVs = new List<Vector2>();
		NodePointsVertColors = new List<Color32>();

		// Create a child object to add mesh rendering
		GameObject NodePointsRendererObj = new GameObject( "NodePointsRenderer" );

		// Set it as a child and have it use this gameobjects world space but one and a half units forward in Z
		NodePointsRendererObj.transform.parent = this.transform;
		// Places the node points half a unit apart in Z from the line mesh, so the two meshes sit
		// at distinct depths.
		NodePointsRendererObj.transform.localPosition = new Vector3( 0, 0, -1.5f );
		NodePointsRendererObj.transform.localScale = Vector3.one;

		// Match the layer of the panel so it renders correctly by default
		NodePointsRendererObj.layer = LayerMask.NameToLayer( "DFGUI UI" );

		// Add the mesh required for rendering the node point texture in the correct position and layer
		NodePointsMeshFilter = NodePointsRendererObj.AddComponent<MeshFilter>();
		NodePointsMeshRenderer = NodePointsRendererObj.AddComponent<MeshRenderer>();

		// Set the material as the node point material - used to cut out and repsect the transparent texture
		NodePointsMeshRenderer.sharedMaterial = NodePointMeshMaterial;

		// Create an empty mesh for now
		NodePointsMesh = new Mesh();
		NodePointsMeshFilter.sharedMesh = NodePointsMesh;


		// Grab reference to owning panel
		OwningPanel = gameObject.GetComponent<dfPanel>();

		if(OwningPanel == null) {
			throw new System.InvalidOperationException( "Unable to get owning dfPanel" );
		}
	}

	// Update is called once per frame
	void Update () {

		// Update can run before InitialiseMatchGridLineRenderer, when the lists and meshes do not
		// exist yet.
		if (ParentMatchGridRenderer == null) {
			return;
		}

		RecalculateMesh();
	}

	private void AddNewLinePoint(int gridX, int gridY) {
		// Cell centre. For example, gridX 2 with a 100 pixel width gives 250.
		float pixelX = (float)gridX * ParentMatchGridRenderer.GridSpaceWidth + ParentMatchGridRenderer.GridSpaceWidth * 0.5f;
		float pixelY = (float)gridY * ParentMatchGridRenderer.GridSpaceHeight + ParentMatchGridRenderer.GridSpaceHeight * 0.5f;

		float PixelUnitSize = OwningPanel.GUIManager.PixelsToUnits();

		// Y is negated because grid rows count downward while world Y goes up. Pixels are
		// converted to world units so the line lines up with the panel.
		LinePoints.Add( new Vector2( pixelX * PixelUnitSize, pixelY * -PixelUnitSize ) );
		LinePointsGridCoord.Add( new MatchGrid.MatchChainNodeCoord( gridX, gridY ) );
	}

	void RemoveLinePoint(int x, int y) {
		if (LinePoints.Count == 0) {
			throw new System.InvalidOperationException("Trying to remove from empty line");
		}

		// The chain only changes at its ends. With a single point, the start match wins and index
		// 0 is removed.
		if (x == LinePointsGridCoord[0].x && y == LinePointsGridCoord[0].y) {
			LinePoints.RemoveAt( 0 );
			LinePointsGridCoord.RemoveAt( 0 );
		} else if (x == LinePointsGridCoord[LinePoints.Count - 1].x && y == LinePointsGridCoord[LinePoints.Count - 1].y) {
			LinePoints.RemoveAt( LinePoints.Count - 1 );
			LinePointsGridCoord.RemoveAt( LinePointsGridCoord.Count - 1 );
		} else {
			throw new System.InvalidOperationException("Trying to remove point not from start or end");
		}
	}

	private void RecalculateMesh() {
		LineVerticies.Clear();
		LineIndices.Clear();
		LineUVs.Clear();
		LineVertColors.Clear();

		NodePointsVerticies.Clear();
		NodePointsIndices.Clear();
		NodePointsUVs.Clear();
		NodePointsVertColors.Clear();

		// Half width, because each edge is offset by this amount on both sides of the centre line.
		float ScaledLineWidth = LineWidth * OwningPanel.GUIManager.PixelsToUnits() * 0.5f;
		float ScaledNodePointMeshWidth = NodePointMeshWidth * OwningPanel.GUIManager.PixelsToUnits() * 0.5f;

		// An empty chain leaves both meshes with no geometry.
		for (int v = 0; v < LinePoints.Count; ++v) {

			if (v > 0) {

				float LastEndPointModifier = 1.0f;
				float EndPointModifier = 1.0f;

				// A consumed node whose own delay has run out collapses the segment into it.
				// Otherwise only the segment leading from an already expired node shrinks over
				// time.
				if (ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v].x, LinePointsGridCoord[v].y].NodeBeenConsumed) {

					// Turn the final node in to a big blob of explosion
					if (ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v].x, LinePointsGridCoord[v].y].NodeConsumeDelay <= 0) {
						LastEndPointModifier = 0.0f;
					}
					// The last one in the chain gets the length changed using the delay
					else if (ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v - 1].x, LinePointsGridCoord[v - 1].y].NodeConsumeDelay <= 0) {
						float lastConsumeDelay = ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v - 1].x, LinePointsGridCoord[v - 1].y].NodeConsumeInitialDelay;
						float thisConsumeDelay = ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v].x, LinePointsGridCoord[v].y].NodeConsumeInitialDelay;

						float initialSegmentTime = thisConsumeDelay - lastConsumeDelay;
						// Remaining delay over the segment's total delay gives the fraction of the
						// segment still drawn. For example, initial delays of 0.2 and 0.6 with 0.1
						// remaining give 0.1 / 0.4 = 0.25.
						LastEndPointModifier = ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v].x, LinePointsGridCoord[v].y].NodeConsumeDelay / initialSegmentTime;
					}

					// continue as normal as this is still ahead of the explosion line
				}

				Vector2 lineBetweenPoints = LinePoints[v] - LinePoints[v - 1];
				Vector2 directionBetween = lineBetweenPoints.normalized;
				// Rotates the direction 90 degrees to give the sideways offset for the quad edges.
				Vector2 directionBetweenNormal = new Vector2( -directionBetween.y, directionBetween.x );

				// With a modifier of 1 the segment starts at the previous point, and with 0 it
				// collapses onto this point. Values in between trim it from the previous end. For
				// example, 0.25 keeps only the last quarter, ending at LinePoints[v].
				Vector2 AdjustedStartPoint = LinePoints[v] - (lineBetweenPoints * LastEndPointModifier);
				// EndPointModifier is always 1 here, so the end point always equals LinePoints[v].
				Vector2 AdjustedEndPoint = LinePoints[v - 1] + (lineBetweenPoints * EndPointModifier);

				// We have a line from the previous point to this point, so create a quad from that point and make two verts parallel to direction to represent the line and add triangle for it
				LineVerticies.Add( new Vector3( AdjustedStartPoint.x + (directionBetweenNormal.x * ScaledLineWidth), AdjustedStartPoint.y + (directionBetweenNormal.y * ScaledLineWidth), 0 ) );
				LineVerticies.Add( new Vector3( AdjustedStartPoint.x - (directionBetweenNormal.x * ScaledLineWidth), AdjustedStartPoint.y - (directionBetweenNormal.y * ScaledLineWidth), 0 ) );

				LineVerticies.Add( new Vector3( AdjustedEndPoint.x + (directionBetweenNormal.x * ScaledLineWidth), AdjustedEndPoint.y + (directionBetweenNormal.y * ScaledLineWidth), 0 ) );
				LineVerticies.Add( new Vector3( AdjustedEndPoint.x - (directionBetweenNormal.x * ScaledLineWidth), AdjustedEndPoint.y - (directionBetweenNormal.y * ScaledLineWidth), 0 ) );

				LineUVs.Add( new Vector2( 0, 0 ) );
				LineUVs.Add( new Vector2( 0, 1 ) );
				LineUVs.Add( new Vector2( 1, 0 ) );
				LineUVs.Add( new Vector2( 1, 1 ) );

				// Segments only start at v = 1 and each adds four vertices, so segment v begins at
				// (v - 1) * 4. For example, v = 3 starts at vertex 8. The index order must follow
				// the order of the vertex adds above.
				int currentStartVertCount = (v - 1) * 4;
				LineIndices.Add( currentStartVertCount );
				LineIndices.Add( currentStartVertCount + 2 );
				LineIndices.Add( currentStartVertCount + 1 );

				LineIndices.Add( currentStartVertCount + 2 );
				LineIndices.Add( currentStartVertCount + 3 );
				LineIndices.Add( currentStartVertCount + 1 );

				LineVertColors.Add( new Color32( 255, 255, 255, 255 ) );
				LineVertColors.Add( new Color32( 255, 255, 255, 255 ) );
				LineVertColors.Add( new Color32( 255, 255, 255, 255 ) );
				LineVertColors.Add( new Color32( 255, 255, 255, 255 ) );
			}


			// Node points as mesh
			float nodePointSize = ScaledNodePointMeshWidth;
			// NodePercentageSize scales the half-size of this point's quad, so 0 gives a
			// degenerate quad.
			nodePointSize *= ParentMatchGridRenderer.Nodes[LinePointsGridCoord[v].x, LinePointsGridCoord[v].y].NodePercentageSize;

			NodePointsVerticies.Add( new Vector3( LinePoints[v].x - nodePointSize, LinePoints[v].y + nodePointSize, 0 ) );
			NodePointsVerticies.Add( new Vector3( LinePoints[v].x - nodePointSize, LinePoints[v].y - nodePointSize, 0 ) );
			NodePointsVerticies.Add( new Vector3( LinePoints[v].x + nodePointSize, LinePoints[v].y + nodePointSize, 0 ) );
			NodePointsVerticies.Add( new Vector3( LinePoints[v].x + nodePointSize, LinePoints[v].y - nodePointSize, 0 ) );

			NodePointsUVs.Add( new Vector2( 0, 0 ) );
			NodePointsUVs.Add( new Vector2( 0, 1 ) );
			NodePointsUVs.Add( new Vector2( 1, 0 ) );
			NodePointsUVs.Add( new Vector2( 1, 1 ) );

			// Every point adds one quad, so point v begins at v * 4, independent of the line mesh
			// numbering.
			int currentNodeStartCount = v * 4;
			NodePointsIndices.Add( currentNodeStartCount );
			NodePointsIndices.Add( currentNodeStartCount + 2 );
			NodePointsIndices.Add( currentNodeStartCount + 1 );

			NodePointsIndices.Add( currentNodeStartCount + 2 );
			NodePointsIndices.Add( currentNodeStartCount + 3 );
			NodePointsIndices.Add( currentNodeStartCount + 1 );

			NodePointsVertColors.Add( new Color32( 255, 255, 255, 255 ) );
			NodePointsVertColors.Add( new Color32( 255, 255, 255, 255 ) );
			NodePointsVertColors.Add( new Color32( 255, 255, 255, 255 ) );
			NodePointsVertColors.Add( new Color32( 255, 255, 255, 255 ) );
		}

		// Finished with geo data, set mesh values
		LineMesh.Clear();
		// Clearing first stops the old triangle list from referencing vertices that the new,
		// possibly shorter, array no longer has. Vertices must be set before triangles.
		LineMesh.MarkDynamic();
		LineMesh.vertices = LineVerticies.ToArray();
		LineMesh.triangles = LineIndices.ToArray();
		LineMesh.uv = LineUVs.ToArray();
		LineMesh.colors32 = LineVertColors.ToArray();
		LineMesh.RecalculateBounds();


		NodePointsMesh.Clear();
		NodePointsMesh.MarkDynamic();
		NodePointsMesh.vertices = NodePointsVerticies.ToArray();
		NodePointsMesh.triangles = NodePointsIndices.ToArray();
		NodePointsMesh.uv = NodePointsUVs.ToArray();
		NodePointsMesh.colors32 = NodePointsVertColors.ToArray();
		NodePointsMesh.RecalculateBounds();
	}

	public void OnMatchGridNodeAddedToMatchChain(int x, int y) {
		AddNewLinePoint(x, y);
	}

	public void OnMatchGridNodeRemovedFromMatchChain(int x, int y) {
		RemoveLinePoint(x, y);
	}

	/// <summary>
	/// Consumed nodes leave the chain the same way as removed ones, so they must also be at an end.
	/// </summary>
	public void OnMatchGridNodeConsumed(int x, int y) {
		RemoveLinePoint(x, y);
	}
}
