/*
 * Builds each level from a texture: every pixel becomes a cube, a diamond or nothing under a new
 * Terrain Parent object, and groundCubes keeps the cubes that must be painted.
 * CheckIfLevelCompleted compares those cubes with the player's color. When all match, it advances
 * LEVEL and hands over to GameController. SpawnNextLevel destroys the terrain and rebuilds
 * whatever LEVEL currently holds, so it replays the same level when LEVEL is unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelManager : MonoBehaviour
{
	[Header(" Managers ")]
        public PlayerController playerController;
	public GameController gameController;
	public CameraController cameraController;

	[Header (" Levels Prefabs ")]
	private Transform actualGroundParent;
	public GameObject tParent;

	[Header(" Sprite Levels ")]
        public Texture2D[] levels;
	public GameObject cubePrefab;
        public Material groundMaterial;
	public List<GameObject> groundCubes;

	[Header(" Diamond ")]
	public GameObject diamondPrefab;

	void Start()
	{
		groundCubes = new List<GameObject>();
		SpawnSpriteLevel();
	}

	public void SpawnSpriteLevel ()
	{
		int level = PlayerPrefs.GetInt("LEVEL");
		
		if (level >= levels.Length)
		{
			// Past the last texture, a random index from 20 to levels.Length - 1 is used, which
			// needs more than 20 textures.
			level = Random.Range(20, levels.Length);
		}

		Texture2D selectedLevel = levels[level];
		// This stays null unless the image has a green pixel, and the player is placed on it at
		// the end, so every level image needs one. If there are several, the last one wins.
		Transform cubeTransform = null;

		// 在Hierarchy视图中为每个关卡创建一个名为“Terrain Parent”的空游戏对象，以使层次结构干净
		tParent = new GameObject("Terrain Parent");

		int maxWidth = 0;

                // 通过循环遍历图像像素来构建地形
		for (int h = 0; h < selectedLevel.height; h++)
		{
			for (int w = 0; w < selectedLevel.width; w++)
			{
				Color color = selectedLevel.GetPixel(h, w);
				// Integer division centers the grid: on a 10-pixel-wide image the first column
				// sits at x = -5 and the last at x = 4.
				Vector3 position = new Vector3(h - selectedLevel.width / 2, 0, w - selectedLevel.height / 2);

				bool player = false;
                                bool gcube = false;

				if (color == Color.red)	// 检查像素颜色决定生成什么方块
					position.y = 1;	// 红色像素生成高出地面一格的障碍方块

				else if (color == Color.black || color == Color.blue) // 黑色或蓝色像素生成需要涂色的地面方块
                                        gcube = true;
				
				else if (color == Color.green)	// 绿色像素标记玩家的起始方块
				        player = true;

				else	// 获取透明或任何其他颜色都将生成空心
				        continue;

				GameObject cube = Instantiate(cubePrefab, position, Quaternion.identity, tParent.transform);

				if (color == Color.blue) 
					Instantiate(diamondPrefab, position + Vector3.up, Quaternion.identity, tParent.transform);

				// The start cube is colored with the player's color and counted in groundCubes, so
				// it already counts as painted.
				if (player)	// 如果立方体命中 if / else if 条线中的实际地面条件
				{
					cube.transform.SetAsFirstSibling();
					cubeTransform = cube.transform;
					groundCubes.Add(cube);
                                        cube.GetComponent<MeshRenderer>().material.color = playerController.playerMeshRenderer.material.color;
				}

                                if (gcube)	// 如果立方体命中 else if条线中的方格条件
                                {
                                        groundCubes.Add(cube);
						cube.GetComponent<MeshRenderer>().material = groundMaterial;	// 给地面方块设置地面材质
                                }
				
                        }
                }

		// For each w, the pixels with alpha above zero are counted across h, and the largest count
		// is passed to ConfigureCamera; a count of 7 gives ConfigureCamera(7).
		for (int w = 0; w < selectedLevel.width; w++)
		{
			int tempWidth = 0;

			for (int h = 0; h< selectedLevel.height; h++)
			{
				if (selectedLevel.GetPixel(h, w).a > 0)
				tempWidth++;
			}

			if (tempWidth > maxWidth)
			maxWidth = tempWidth;
		}

		// 根据关卡宽度配置相机
		cameraController.ConfigureCamera(maxWidth);

		// 将玩家定位到起始方块的顶部
		playerController.transform.position = cubeTransform.position + Vector3.up;
	}

	public void SpawnNextLevel()
	{
		Destroy(tParent);
		groundCubes.Clear();
		SpawnSpriteLevel();
	}

	public bool CheckIfLevelCompleted ()	// 检查关卡是否完成
	{
		for (int i = 0; i < groundCubes.Count; i++)
		{
                        // Returns false at the first cube whose material color differs from the
                        // player's.
                        if (groundCubes[i].GetComponent<MeshRenderer>().material.color != playerController.playerMeshRenderer.material.color) // 还有方块没有涂成玩家的颜色
				return false;
		}

		// Four yoyo loops of 0.5 s lift the player to y = 3 and back twice, over 2 seconds.
		playerController.gameObject.transform.DOMoveY(3, 0.5f).SetLoops(4, LoopType.Yoyo);
		groundCubes = new List<GameObject>();
		// LEVEL is advanced and saved before SetLevelComplete, which depends on the new value.
		GameController.LEVEL++;
		PlayerPrefs.Save();
		gameController.SetLevelComplete();
        return true;
	}
}
