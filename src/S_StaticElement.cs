using UnityEngine;

public class S_StaticElement : S_ArrayElement {
	
	[SerializeField]
	private MeshFilter p_meshFilter;
	
	private S_Brick_Manager p_brickManager;
	
	private CombineInstance p_combinedMeshInstance;
	
	private bool meshAdded = false;

	void Awake() {
		elementType = Type.STATIC_ELEMENT;
	}
	
	public void Init(Vector2 _arrayIndex) {
		arrayIndex = _arrayIndex;
		p_brickManager = S_Brick_Manager.instance();
		p_brickManager.InsertIntoArray((int)arrayIndex.x, (int)arrayIndex.y, this);

		p_brickManager.SetPositionWithIndex(arrayIndex, p_thisTransform);
	}
	
	/// <summary>
	/// A neighbour that is not static ground counts as an exposed edge, and the number and
	/// direction of exposed edges pick the mesh index.
	/// </summary>
	public override void SetMesh(bool hideRenderer = true) {
		//collect edges
		Vector2[] edges = new Vector2[0];
		Vector2[] tempEdges = new Vector2[0];
		
		// After each added edge actualIndex equals the edge count, which ranges from 0 to 4.
		int actualIndex = 0;
		
		if (!p_brickManager.CheckIfIndexIsStaticElement(arrayIndex + Vector2.right)) {
			//ADD NEW EDGE TO ARRAY
			edges = AddNewEdge(Vector2.right, edges, tempEdges, ++actualIndex);
			
			actualIndex = edges.Length;
		}
		
		if (!p_brickManager.CheckIfIndexIsStaticElement(arrayIndex - Vector2.right)) {
			//ADD NEW EDGE TO ARRAY
			edges = AddNewEdge(-Vector2.right, edges, tempEdges, ++actualIndex);
			
			actualIndex = edges.Length;
		}
		
		if (!p_brickManager.CheckIfIndexIsStaticElement(arrayIndex + Vector2.up)) {
			//ADD NEW EDGE TO ARRAY
			edges = AddNewEdge(Vector2.up, edges, tempEdges, ++actualIndex);
			
			actualIndex = edges.Length;
		}
		
		if (!p_brickManager.CheckIfIndexIsStaticElement(arrayIndex - Vector2.up)) {
			//ADD NEW EDGE TO ARRAY
			edges = AddNewEdge(-Vector2.up, edges, tempEdges, ++actualIndex);
			
			actualIndex = edges.Length;
		}
		
		//SET MESH WITH THE HELP OF THE EDGES ARRAY
		switch (actualIndex) {
		// With no exposed edge the cell is interior, and one of the variants 14 to 17 is picked at
		// random (the upper bound 18 is excluded).
		case 0:
			//SET MESH TO SINGLE TILE
			
			int index = Random.Range(14, 18);
			p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(index); 
			break;
		case 4:
			//SET MESH TO FULL TILE
			p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(18);
			
			break;
		case 3:
			//SET MESH TO THREE SIDE
			Vector2 threeSideTotalVector = Vector2.zero;
			foreach (Vector2 v in edges) {
				threeSideTotalVector += v;
			}
			
			// Three edges sum to the direction of the one that is alone, for example right, left
			// and up sum to (0,1).
			if (threeSideTotalVector.y == 0) {
				if (threeSideTotalVector.x == 1) {
					//SET MESH TO THREE LEFT
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(11);
				}
				else {
					//SET MESH TO THREE RIGHT
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(12);
				}
			}
			else {
				if (threeSideTotalVector.y == 1) {
					//SET MESH TO THREE BOTTOM
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(13);
				}
				else {
					//SET MESH TO THREE TOP
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(10);
				}
			}
			
			break;
		case 2:
			//SET MESH TO TWO EDGES
			Vector2 totalVector = Vector2.zero;
			foreach (Vector2 v in edges) {
				totalVector += v;
			}
			
			// Opposite edges cancel to zero; otherwise the sum, for example (1,1), names a corner.
			if (totalVector == Vector2.zero) {
				//EITHER HORIZONTAL OR VERTICAL
				if (edges[0].y == 0) {
					//HORIZONTAL
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(9);
				}
				else {
					//VERTICAL
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(8);
				}
			}
			else {
				//EITHER CENTER EDGE OR CORNER
				if (totalVector.y > 0) {//UP
					if (totalVector.x > 0) {//RIGHT
						p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(7);
					}
					else {//LEFT
						p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(5);
					}
				}
				else {//DOWN
					if (totalVector.x > 0) {//RIGHT
						p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(6);
					}
					else {//LEFT
						p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(4);
					}
				}
			}
			
			break;
		case 1:
			//SET MESH TO ONE EDGE
			if (edges[0].y == 0) {
				if (edges[0].x == 1) {
					//SET MESH TO RIGHT EDGE
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(2);
				}
				else {
					//SET MESH TO LEFT EDGE
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(1);
				}
				
			}
			else {
				if (edges[0].y == 1) {
					//SET MESH TO TOP EDGE
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(3);
				}
				else {
					//SET MESH TO BOTTOM EDGE
					p_meshFilter.sharedMesh = p_brickManager.GetStaticElementMesh(0);
				}
			}
			break;
		}
		
		//REMOVE CURRENT MESH FROM COMBINEDMESH
		if (!meshAdded)
			meshAdded = true;
		else {
			// On a repeat call the old instance is removed before the new one is added, so the
			// combined mesh holds each cell once.
			RemoveFromCombinedMesh();
		}
		
		
		p_combinedMeshInstance = p_brickManager.AddStaticElementMesh(p_meshFilter.sharedMesh, p_thisTransform);
		
		// By default the individual renderer is hidden, and the combined mesh draws the cell
		// instead.
		renderer.enabled = !hideRenderer;
	}

	//REMOVE MESH FROM STATIC MESH CACHE
	private void RemoveFromCombinedMesh() {
		p_brickManager.RemoveStaticElementMesh(p_combinedMeshInstance);
	}
	
	/// <summary>
	/// Grows the array by one and puts edge last; actualIndex must equal edges.Length + 1.
	/// </summary>
	private Vector2[] AddNewEdge(Vector2 edge, Vector2[] edges, Vector2[] tempEdges, int actualIndex) {
		tempEdges = new Vector2[edges.Length];
		for (int i = 0; i < edges.Length; i++) {
			tempEdges[i] = edges[i];
		}

		edges = new Vector2[actualIndex];

		for (int i = 0; i < tempEdges.Length; i++) {
			edges[i] = tempEdges[i];
		}

		edges[actualIndex - 1] = edge;

		return edges;
	}

	public override void RemoveFromArray() {
		//REMOVE CURRENT MESH FROM COMBINEDMESH
		base.RemoveFromArray ();

		p_brickManager.RemoveStaticElementMesh(p_combinedMeshInstance);
	}
}
