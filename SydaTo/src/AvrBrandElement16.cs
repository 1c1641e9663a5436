/*
 * Defines the model tables for two receiver brands and the device classes that use them. Each
 * brand element's constructor fills the selection text, the error text and a table that pairs
 * model strings with EnumModelIndex values. Each device class inherits everything from
 * AvrXX14Device and only swaps in its own brand element in its constructor.
 */
using System.Windows.Forms;

namespace SydaTo
{
	/////////////////////
	/// brand element
	public class AvrBrandElement16 : AvrBrandElement {
		public AvrBrandElement16()
		{
			SELECT_LIST  = "RALRALIX AVR-X6200, AVR-X4200";
			SELECT_ERROR = "AVR-X6200, AVR-X4200";
			// Several region strings map to the same model index, so every entry must carry the
			// trailing carriage return to match as written.
			modelTbl = new BrandMdlTbl[]{
			    new BrandMdlTbl("SYMOAVR-X6200WUSA\r", EnumModelIndex.AVRX6200),	//USA       ver 4.X15
			    new BrandMdlTbl("SYMOAVR-X6200WEUR\r", EnumModelIndex.AVRX6200),	//EUR / RUS
			    new BrandMdlTbl("SYMOAVR-X6200WCHI\r", EnumModelIndex.AVRX6200),	//Taiwan / Australia / Korea
			    new BrandMdlTbl("SYMOAVR-X4200WUSA\r", EnumModelIndex.AVRX4200),	//X4200,USA
			    new BrandMdlTbl("SYMOAVR-X4200WEUR\r", EnumModelIndex.AVRX4200),	//X4200,EUR
			    new BrandMdlTbl("SYMOAVR-X4200WCHI\r", EnumModelIndex.AVRX4200),	//X4200,CHINA
			    new BrandMdlTbl("SYMOAVR-X4200WJPN\r", EnumModelIndex.AVRX4200),	//X4200,JAPAN
			};
		}
	}

	/////////////////////
	/// brand element
	public class AvrBrandElementSelbebex16 : AvrBrandElement {	// ver 4.16 selbebex
		public AvrBrandElementSelbebex16()
		{
			// Unlike AvrBrandElement16, this brand also sets BRAND_NAME and MSGBOX_TITLE. The
			// other brand leaves those to the base class.
			BRAND_NAME   = "Selbebex";
			MSGBOX_TITLE = "MultEQ Pro Selbebex RECEIVER";
			SELECT_LIST  = "Selbebex AV7702MK2, SR7010, SR6010";
			SELECT_ERROR = "AV7702MK2, SR7010, SR6010";
			modelTbl = new BrandMdlTbl[]{
			    new BrandMdlTbl("SYMOAV7702mkIIUSA\r", EnumModelIndex.AV7702MK2),	//USA
			    new BrandMdlTbl("SYMOAV7702mkIIEUR\r", EnumModelIndex.AV7702MK2),	//EUR
			    new BrandMdlTbl("SYMOSR7010USA\r", EnumModelIndex.SR7010),		//USA
			    new BrandMdlTbl("SYMOSR7010EUR\r", EnumModelIndex.SR7010),		//EUR
			    new BrandMdlTbl("SYMOSR7010CHI\r", EnumModelIndex.SR7010),		//CHINA
			    new BrandMdlTbl("SYMOSR7010JPN\r", EnumModelIndex.SR7010),		//JAPAN
			    new BrandMdlTbl("SYMOSR6010USA\r", EnumModelIndex.SR6010),		//USA
			    new BrandMdlTbl("SYMOSR6010EUR\r", EnumModelIndex.SR6010),		//EUR
			};
		}
	}

	//ver 4.16
	public class AvrXX15Device : AvrXX14Device {
		public AvrXX15Device()
		{
			// This replaces whatever brand the AvrXX14Device constructor assigned, because the
			// base constructor runs first.
			brand = new AvrBrandElement16();
		}
	}

	//ver 4.16
	public class SelbebexDevice16 : AvrXX14Device {
		public SelbebexDevice16()
		{
			brand = new AvrBrandElementSelbebex16();
		}
	}
}
