using HDModel;
using UnityEngine;
using WELRIRIO;
using static WELRIRIO.Util;

// z-sorter로 정렬되고, 캐릭터의 경우, 아래캐릭터가 위엣캐릭터 z값보다 무조건 높게 가야 지가 제일높게 보이는 상황이라, 얘로 별도처리를 하던가, 아래걸기준으로만 z세팅해줘야함

public class scFieldCatZSorter : MonoBehaviour
{
	[SerializeField]
	private scSpineRenderStageLinker linker;

	private float accumtime;
	private void Update()
	{
		accumtime += Time.deltaTime;
		if(accumtime > 0.3f)
        {
			// The key grows as y falls, so lower characters get larger keys. It is re-sorted every
			// 0.3 s, not every frame.
			linker.Stage.Sort(v => 100000.0m - (decimal)v.transform.position.y);

			accumtime = 0;
        }
	}
}
