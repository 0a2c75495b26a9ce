/// <summary>
/// Numbering is implicit from Poison as 0; append new debuffs at the end.
/// </summary>
public enum DebuffTypes

{
  Poison,                     // Отравление
  ItemBroken,                 // Поломать снарягу
  Slowly,
  Control,                    // контроль действий
  Stun,                       // Оглушение
  HunterSign,					// метка охотника
	Pertification				// обездвижен
}
