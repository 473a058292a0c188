// Stand-in for the toon-shader package: the namespace ReConnectServerUI imports and never uses.
namespace Unity_SkinnedMesh_ToonShader
{
}
