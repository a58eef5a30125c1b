/*
 * A block made by createBeforeDestroy; it gets the block that is being destroyed.
 */
using UnityEngine;

public interface iBlock {
	void DestroyBlock(GameObject block);
}
