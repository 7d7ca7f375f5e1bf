/*
 * Draws a tk2d sprite definition cropped to a fill fraction, horizontally or vertically. For
 * four-vertex sprites, SetPositions pulls two of the vertices toward their partners by (1 -
 * fillValue) and FixUVs moves their UVs the same way, so the image is cut off rather than
 * squashed; getIndices chooses which vertices move. Build creates the whole mesh, and the
 * UpdateGeometry, UpdateVertices and UpdateColors overrides refresh parts of the same
 * component-owned dynamic mesh, which OnDestroy destroys.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace TimeManagerEngine
{
    [AddComponentMenu("2D Toolkit/Sprite/tk2dFilledSprite")]
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    [ExecuteInEditMode]
    public class tk2dFilledSprite : tk2dBaseSprite
    {
        /// <summary>
        /// Mesh created by this component, marked DontSave so it is not written into the scene.
        /// </summary>
        Mesh mesh;
        /// <summary>
        /// Reused buffers sized from the current sprite definition; they stay null until Build or
        /// UpdateGeometryImpl fills them.
        /// </summary>
        Vector3[] meshVertices;
        Vector3[] meshNormals;
        Vector4[] meshTangents;
        Color32[] meshColors;
        public FillDirection fillDirection;
        public bool isFillInverted;
        /// <summary>
        /// Fraction of the sprite kept along fillDirection: 1 draws it whole, 0.25 keeps a quarter.
        /// It is not clamped, and nothing here reacts to a change by itself; it is read only when
        /// positions and UVs are rebuilt.
        /// </summary>
        public float fillValue = 1.0f;

        public enum FillDirection
        {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// Creates the mesh first, since the Update*Impl paths skip work while it is null. An
        /// out-of-range spriteId falls back to 0 so Build can index the collection; with no
        /// collection nothing is built yet.
        /// </summary>
        void Awake()
        {
            base.Awake();

            mesh = new Mesh();
            mesh.MarkDynamic();
            mesh.hideFlags = HideFlags.DontSave;
            GetComponent<MeshFilter>().mesh = mesh;

            if (Collection)
            {
                // Reset spriteId if invalid
                if (_spriteId < 0 || _spriteId >= Collection.Count)
                    _spriteId = 0;

                Build();
            }
        }

        /// <summary>
        /// Destroys the render mesh and the base class's collider mesh so they do not outlive the
        /// component.
        /// </summary>
        protected void OnDestroy()
        {
            if (mesh)
            {
                Object.Destroy( mesh );
            }
            if (meshColliderMesh)
            {
                Object.Destroy( meshColliderMesh );
            }
        }

        /// <summary>
        /// Rebuilds every mesh channel from the current sprite definition. Normal and tangent
        /// buffers stay empty when the sprite has none, and the mesh is created here too if Build
        /// runs before Awake has made it.
        /// </summary>
        public override void Build()
        {
            var sprite = collectionInst.spriteDefinitions[spriteId];
            meshVertices = new Vector3[sprite.positions.Length];
            meshColors = new Color32[sprite.positions.Length];
            meshNormals = new Vector3[0];
            meshTangents = new Vector4[0];

            if (sprite.normals != null && sprite.normals.Length > 0)
            {
                meshNormals = new Vector3[sprite.normals.Length];
            }

            if (sprite.tangents != null && sprite.tangents.Length > 0)
            {
                meshTangents = new Vector4[sprite.tangents.Length];
            }

            SetPositions(meshVertices, meshNormals, meshTangents);
            SetColors(meshColors);

            if (mesh == null)
            {
                mesh = new Mesh();
                mesh.MarkDynamic();
                mesh.hideFlags = HideFlags.DontSave;
                GetComponent<MeshFilter>().mesh = mesh;
            }

            mesh.Clear();
            mesh.vertices = meshVertices;
            mesh.normals = meshNormals;
            mesh.tangents = meshTangents;
            mesh.colors32 = meshColors;
            mesh.uv = sprite.uvs;
            // FixUVs reads mesh.vertexCount, so it must follow the vertex assignment; it replaces
            // the UVs just set with cropped ones.
            FixUVs();
            mesh.triangles = sprite.indices;
            mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);

            UpdateMaterial();
            CreateCollider();
        }

        /// <summary>
        /// These helpers forward to the generic base ones with this type, so the created component
        /// is a tk2dFilledSprite.
        /// </summary>
        public static tk2dFilledSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
        {
            return AddComponent<tk2dFilledSprite>(go, spriteCollection, spriteId);
        }

        public static tk2dFilledSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
        {
            return AddComponent<tk2dFilledSprite>(go, spriteCollection, spriteName);
        }

        public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
        {
            return CreateFromTexture<tk2dFilledSprite>(texture, size, region, anchor);
        }


        protected override void UpdateGeometry() { UpdateGeometryImpl(); }
        protected override void UpdateColors() { UpdateColorsImpl(); }
        protected override void UpdateVertices() { UpdateVerticesImpl(); }




        /// <summary>
        /// Skips work until Build has filled the color buffer.
        /// </summary>
        protected void UpdateColorsImpl()
        {
            if (mesh == null || meshColors == null || meshColors.Length == 0)
                return;

            SetColors(meshColors);
            mesh.colors32 = meshColors;
        }

        /// <summary>
        /// Reuses meshVertices at its current length and leaves colors and triangles alone;
        /// UpdateGeometryImpl is the path that resizes for a sprite with another vertex count.
        /// Normal and tangent buffers are reallocated when their length no longer matches.
        /// </summary>
        protected void UpdateVerticesImpl()
        {
            var sprite = collectionInst.spriteDefinitions[spriteId];

            if (mesh == null || meshVertices == null || meshVertices.Length == 0)
                return;

            if (sprite.normals.Length != meshNormals.Length)
            {
                meshNormals = (sprite.normals != null && sprite.normals.Length > 0) ? new Vector3[sprite.normals.Length] : new Vector3[0];
            }

            if (sprite.tangents.Length != meshTangents.Length)
            {
                meshTangents = (sprite.tangents != null && sprite.tangents.Length > 0) ? new Vector4[sprite.tangents.Length] : new Vector4[0];
            }

            SetPositions(meshVertices, meshNormals, meshTangents);

            mesh.vertices = meshVertices;
            mesh.normals = meshNormals;
            mesh.tangents = meshTangents;
            // UVs are reset and re-cropped because fillValue affects them as well as positions.
            mesh.uv = sprite.uvs;
            FixUVs();
            mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);
        }

        /// <summary>
        /// Full refresh that reallocates buffers when the sprite's vertex, normal or tangent counts
        /// change, as after switching sprites.
        /// </summary>
        protected void UpdateGeometryImpl()
        {
            if (mesh == null) return;

            var sprite = collectionInst.spriteDefinitions[spriteId];
            if (meshVertices == null || meshVertices.Length != sprite.positions.Length)
            {
                meshVertices = new Vector3[sprite.positions.Length];
                meshColors = new Color32[sprite.positions.Length];
            }
            if (meshNormals == null || (sprite.normals != null && meshNormals.Length != sprite.normals.Length))
                meshNormals = new Vector3[sprite.normals.Length];
            else if (sprite.normals == null)
                meshNormals = new Vector3[0];

            if (meshTangents == null || (sprite.tangents != null && meshTangents.Length != sprite.tangents.Length))
                meshTangents = new Vector4[sprite.tangents.Length];
            else if (sprite.tangents == null)
                meshTangents = new Vector4[0];
            SetPositions(meshVertices, meshNormals, meshTangents);

            SetColors(meshColors);

            // Clear drops the old triangles first so vertices of another count can be set;
            // triangles are assigned last, once the vertices they index exist.
            mesh.Clear();
            mesh.vertices = meshVertices;
            mesh.normals = meshNormals;
            mesh.tangents = meshTangents;
            mesh.colors32 = meshColors;   
            mesh.uv = sprite.uvs;
            FixUVs();
            mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);
            mesh.triangles = sprite.indices;
        }

        protected override void UpdateMaterial()
        {
            var renderer = GetComponent<Renderer>();
            if (renderer.sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst)
            {
                renderer.material = collectionInst.spriteDefinitions[spriteId].materialInst;
            }
        }

        // Inherited tk2dBaseSprite methods


        protected override int GetCurrentVertexCount()
        {
            // Reports 0 before Build has allocated the vertex buffer.
            if (meshVertices == null)
                return 0;

            return meshVertices.Length;
        }

        public override void ForceBuild()
        {
            base.ForceBuild();

            GetComponent<MeshFilter>().mesh = mesh;
        }

        /// <summary>
        /// Resizes the sprite as if its bounds' min and max corners moved by dMin and dMax, turning
        /// that into a new scale and a position shift. With untrimmed width 100, scale x 1, dMin.x
        /// 0 and dMax.x -40, newSize.x is (100 - 40) / 100 = 0.6, so scale.x becomes 0.6.
        /// </summary>
        public override void ReshapeBounds(Vector3 dMin, Vector3 dMax)
        {
            float deltaBorderForFix = 0.1f;
            var sprite = CurrentSprite;

            var scl = new Vector3(Mathf.Abs(_scale.x), Mathf.Abs(_scale.y), Mathf.Abs(_scale.z));
            var oldMid = Vector3.Scale(sprite.untrimmedBoundsData[0], _scale) - 0.5f * Vector3.Scale(sprite.untrimmedBoundsData[1], scl);
            var oldSize = Vector3.Scale(sprite.untrimmedBoundsData[1], scl);

            var newSize = oldSize + dMax - dMin;
            newSize.x /= sprite.untrimmedBoundsData[1].x;
            newSize.y /= sprite.untrimmedBoundsData[1].y;

            // Shrinking below a tenth of a texel keeps the current scale on that axis and ignores
            // the min-corner move.
            if ((sprite.untrimmedBoundsData[1].x * newSize.x < sprite.texelSize.x * deltaBorderForFix) && newSize.x < scl.x)
            {
                dMin.x = 0;
                newSize.x = scl.x;
            }
            if ((sprite.untrimmedBoundsData[1].y * newSize.y < sprite.texelSize.y * deltaBorderForFix) && newSize.y < scl.y)
            {
                dMin.y = 0;
                newSize.y = scl.y;
            }

            // Ratio of new to current scale per axis; an axis whose scale is near 0 gets 0 instead
            // of a division by zero.
            var scale = (Vector2)new Vector3(
                    Mathf.Approximately(scl.x, 0) ? 0 : newSize.x / scl.x,
                    Mathf.Approximately(scl.y, 0) ? 0 : newSize.y / scl.y);

            // oldMid is the bounds' min corner in local units; offsetting by its shift under the
            // new scale plus dMin keeps the new min corner at the old one moved by dMin. Above,
            // min -50 scales to -30, so offs.x is -20 and the min stays at -50.
            var midAdjust = new Vector3(oldMid.x * scale.x, oldMid.y * scale.y);
            var offs = dMin + oldMid - midAdjust;
            offs.z = 0;

            // TransformPoint turns the local offset into world space before it becomes the new
            // position.
            transform.position = transform.TransformPoint(offs);
            this.scale = new Vector3(_scale.x * scale.x, _scale.y * scale.y, _scale.z);
        }

        protected void FixUVs()
        {
            // Only four-vertex meshes get the fill crop; others keep their full UVs.
            if (mesh.vertexCount != 4) return;

            // Starting again from the definition's UVs stops repeated calls from cropping an
            // already cropped set.
            mesh.uv = collectionInst.spriteDefinitions[spriteId].uvs;
            var uvs = new Vector2[mesh.uv.Length];
            for (int i = 0; i < uvs.Length; i++) {
                uvs[i] = mesh.uv[i];
            }
            int[] index = getIndices();
            // Same move as in SetPositions, so texture and geometry stay in step; with fillValue
            // 0.25, uv[index[1]] ends a quarter of the way from uv[index[0]].
            uvs[index[1]] -= (mesh.uv[index[1]] - mesh.uv[index[0]]) * (1f - fillValue);
            uvs[index[3]] -= (mesh.uv[index[3]] - mesh.uv[index[2]]) * (1f - fillValue);
            mesh.uv = uvs;
        }

        void swap(ref int a, ref int b)
        {
            int c = a;
            a = b;
            b = c;
        }

        /// <summary>
        /// Returns two pairs: element 1 moves toward element 0, and element 3 toward element 2.
        /// Horizontal pairs vertices 0/1 and 2/3, Vertical pairs 0/2 and 1/3, and inverting swaps
        /// within each pair so the other vertex of each pair moves.
        /// </summary>
        int[] getIndices()
        {
            int[] res = new int[4];
            if (fillDirection == FillDirection.Horizontal)
            {
                res[0] = 0;
                res[1] = 1;
                res[2] = 2;
                res[3] = 3;
            }
            else if (fillDirection == FillDirection.Vertical)
            {
                res[0] = 0;
                res[1] = 2;
                res[2] = 1;
                res[3] = 3;
            }

            if (isFillInverted)
            {
                swap(ref res[0], ref res[1]);
                swap(ref res[2], ref res[3]);
            }
            return res;
        }

        /// <summary>
        /// Scales the definition's positions by _scale, then applies the fill crop; normals and
        /// tangents are copied only when the buffer length matches the sprite's, otherwise left as
        /// they are.
        /// </summary>
        protected override void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents)
        {
            var sprite = collectionInst.spriteDefinitions[spriteId];
            var vertNum = GetNumVertices();
            for (int i = 0; i < vertNum; i++)
            {
                positions[i].x = sprite.positions[i].x * _scale.x;
                positions[i].y = sprite.positions[i].y * _scale.y;
                positions[i].z = sprite.positions[i].z * _scale.z;
            }

            if (vertNum == 4)
            {
                int[] index = getIndices();

                positions[index[1]] -= (positions[index[1]] - positions[index[0]]) * (1f - fillValue);
                positions[index[3]] -= (positions[index[3]] - positions[index[2]]) * (1f - fillValue);
            }

            var nNormals = sprite.normals.Length;
            if (normals.Length == nNormals)
            {
                for (int i = 0; i < nNormals; i++)
                {
                    normals[i] = sprite.normals[i];
                }
            }

            var nTangents = sprite.tangents.Length;
            if (tangents.Length == nTangents)
            {
                for (int i = 0; i < nTangents; i++)
                {
                    tangents[i] = sprite.tangents[i];
                }
            }
        }

        /// <summary>
        /// Debug action from the context menu: adds a sphere child at each vertex, named by its
        /// index and scaled by 20, to show the vertex order that getIndices depends on.
        /// </summary>
        [ContextMenu("TEMP")]
        public void MarkMeshVertices()
        {
            for (int i = 0; i < mesh.vertices.Length; i++)
            {
                Vector3 v = mesh.vertices[i];
                GameObject g = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                g.transform.parent = this.transform;
                g.transform.localPosition = v;
                g.transform.localScale = Vector3.one * 20;
                g.name = i.ToString();
            }
        }
    }
}
