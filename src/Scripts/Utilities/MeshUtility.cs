using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public static class MeshUtility
    {
        /// <summary>
        /// Reassigns the skinnedMeshRenderer's bone list as the reference's
        /// NOTE: Particle systems will not work after calling this
        /// (don't want them to till you reassign them)
        /// </summary>
        public static string ReassignMeshToArmatureWithReference(SkinnedMeshRenderer mesh, SkinnedMeshRenderer reference, Transform newArmature, string rootBoneName)
        {
            mesh.bones = reference.bones;
            foreach (var bone in mesh.bones)
            {
                Debug.LogWarning($"{bone.name}");
            }

            return ReassignMeshToArmature(mesh, newArmature, rootBoneName);
        }

        /// <summary>
        /// Reassigns bones names to new armature's transform
        /// Eg character A has all the bones of character B (this makes it so they use the correct reference)
        /// </summary>
        public static string ReassignMeshToArmature(SkinnedMeshRenderer mesh, Transform newArmature, string rootBoneName)
        {
            // Returns a status string instead of throwing. Early returns after the root-bone check
            // leave rootBone already reassigned while bones stay unchanged.
            if(newArmature == null)
            {
                return "No New Armature Assigned!";
            }

            if (newArmature.Find(rootBoneName) == null)
            {
                return $"Couldn't Find Bone In Armature With Name '{rootBoneName}'";
            }

            // Cache reference
            var bones = mesh.bones;
            // Assign new
            mesh.rootBone = newArmature.Find(rootBoneName);

            // Grab all children
            Transform[] newBones = newArmature.GetComponentsInChildren<Transform>();

            // For every bone that's current on the skinnedMeshRenderer
            for (int i = 0; i < bones.Length; i++)
            {
                // For every new bone we found we're going to check if it has
                //the same name as our current bone, and if so replace it
                for (int j = 0; j < newBones.Length; j++)
                {
                    if(bones[i] == null)
                    {
                        return "SkinnedMeshRenderer Has Null Bone - try using a working reference SkinnedMeshRenderer";
                    }

                    if(newBones[j] == null)
                    {
                        return $"Null Child Issue: {j}";
                    }

                    // Matching is by name only. newBones includes newArmature itself and is
                    // searched in order, so with duplicate names the first found wins. Bones with
                    // no match keep their old transform.
                    if (bones[i].name == newBones[j].name)
                    {
                        bones[i] = newBones[j];
                        break;
                    }
                }
            }

            // Edits to the cached array take effect only when it is assigned back here.
            mesh.bones = bones;

            return "Successfully Reassigned Mesh To Armature!";
        }
    }
}
