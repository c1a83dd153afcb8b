using UnityEngine;

public class ItemInfo
{
	//아이템 정보
	public int itemUId;					//아이템 유니크 id
	public int itemIndex;				//아이템 index
	public int itemType;				//아이템 타입
	public int itemRarity;			    //아이템 등급
	public int itemSetType;				//아이템 세트 타입
	public int itemMeshType;            //장비 메쉬 타입
	public int itemPartsType;           //장비 부위별 타입
	public bool isEquipment;            //장비 여부
	public int itemLevel;               //아이템 레벨
	public int reinforceCount;          //강화 포인트

	public int maxDurability;           //아이템 최대 내구도/저항도
	public int stack;				    //아이템 수량
	public int durability;              //아이템 내구도/저항도

	public int haveCount;				//아이템 보유 수량
	public int newMarkCount;			//아이템 new 표시용 수량
	/// <summary>
	/// 퀵장착 리스트에 들어있는가 체크하는 변수
	/// </summary>
	public bool isCheckQuickEquipment;

	/// <summary>
	/// 인벤토리 슬롯의 타입을 체크하기위한 변수
	/// </summary>
	public int inventorySlotType;

	/// <summary>
	/// Copied by CopyData like every other field.
	/// </summary>
	public int reinforceType;

	public ItemInfo()
	{

	}

	/// <summary>
	/// Copies this item's fields onto _target, not the reverse, and overwrites every field. A new
	/// field must be added here too, or copies keep the target's old value. A null _target throws.
	/// </summary>
	public void CopyData( ItemInfo _target )
	{
		_target.itemUId = itemUId;
		_target.itemIndex = itemIndex;			    //아이템 인덱스
		_target.itemType = itemType;			    //아이템 타입
		_target.itemRarity = itemRarity;		    //아이템 등급
		_target.itemSetType = itemSetType;			//아이템 세트 타입
		_target.itemMeshType = itemMeshType;
		_target.itemPartsType = itemPartsType;
		_target.isEquipment = isEquipment;
		_target.itemLevel = itemLevel;
		_target.reinforceCount = reinforceCount;

		_target.maxDurability = maxDurability;
		_target.stack = stack;
		_target.durability = durability;

		_target.haveCount = haveCount;
		_target.newMarkCount = newMarkCount;

		_target.isCheckQuickEquipment = isCheckQuickEquipment;
        _target.inventorySlotType = inventorySlotType;
		_target.reinforceType = reinforceType;
	}
}
