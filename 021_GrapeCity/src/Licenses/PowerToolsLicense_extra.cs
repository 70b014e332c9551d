/*
 * Ranks licenses by how usable they are. A null other ranks lowest, then existence decides, then
 * validity, then full function, then remaining days.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// ライセンスに付随する情報にアクセスするメソッドを提供します。
	/// </summary>
	sealed partial class PowerToolsLicense
	: License , IComparable<PowerToolsLicense>
	{

		/// <summary>
		/// 取得したライセンスが有効なものかを評価します。
		/// </summary>
		/// <param name="other">比較対象のライセンス情報。</param>
		/// <returns>thisがotherより小さいなら-1、同じなら0、大きいなら1</returns>
		public int CompareTo(PowerToolsLicense other)
		{
			if(other==null){return 1;}
			if(this._exist!=other._exist){ return (!this._exist)?-1:1; }
			// Two licenses that both do not exist compare equal, whatever their other fields hold.
			if(!this._exist){return 0;}
			if(this._valid!=other._valid){ return (!this._valid)?-1:1; }
			if(!this._valid){return 0;}
			if(this._fullFunction != other._fullFunction){ return (!this._fullFunction)?-1:1; }
			if(this._fullFunction){return 0;}
			// Reached only when both exist, are valid and lack full function. For example, 3 days
			// against 10 days gives -1.
			if(this._daysLeft != other._daysLeft){ return (this._daysLeft <= other._daysLeft)?-1:1; }
			return 0;
		}
	}
}
