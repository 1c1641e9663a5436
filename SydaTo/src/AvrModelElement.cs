/*
 * Turns one EnumModelIndex value into a fixed set of read-only per-model settings: four name
 * strings, three floats and an int parameter, five rACmd integers, ten support flags, a response
 * length with its block count, and references to a label array and an alignment table. The
 * constructor builds seven local tables that list the same 44 models. For each table it scans for
 * the first row whose types equals the requested index and copies that row into readonly fields. A
 * table with no matching row leaves its fields at their declared defaults. The label and alignment
 * arrays are static and shared by reference among all instances, and the nested structs only give
 * the table rows a typed shape.
 */
#region references
using System;
#endregion

namespace SydaTo
{
    #region AvrModelElement以下の記述
    /// <summary>
    /// Every public member is a readonly field, so an instance cannot change after construction; a
    /// caller that needs another model creates a new instance. Each construction allocates and
    /// fills all seven local tables again. The instance keeps only the copied row values plus
    /// references to the shared static arrays.
    /// </summary>
    public class AvrModelElement
    {
        #region constant
        /// <summary>
        /// In every filter-table row, RESP_LEN1 goes with TOTALBLOCKNUM1 and RESP_LEN2 with
        /// TOTALBLOCKNUM2. That gives 8192 / 64 = 128 and 16384 / 128 = 128, the same quotient for
        /// both pairs. Changing one constant of a pair without the other breaks that equality for
        /// every row that uses the pair.
        /// </summary>
        const int TOTALBLOCKNUM1 = 64;
        const int TOTALBLOCKNUM2 = 128;
        const int RESP_LEN1 = 8192;
        const int RESP_LEN2 = 16384;
        #endregion

        #region property
        /// <summary>
        /// The constructor always overwrites this initializer with its argument, and does so before
        /// any lookup, because every table search compares against this field.
        /// </summary>
        public readonly EnumModelIndex rMdlType = new EnumModelIndex();
        /// <summary>
        /// The three floats and rSystemDelay come from one MdlParaTbl row, and stay at 0.0f or 0
        /// only if that table has no row for the model. The table holds negative values such as -1f
        /// and -0.5f, and its trailing rows also hold zeros, so a zero alone does not show whether
        /// a row matched.
        /// </summary>
        public readonly float rADCLineup = 0.0f;
        public readonly float rBypassCut = 0.0f;
        public readonly float rSubWLevel = 0.0f;
        public readonly int rSystemDelay = 0;
        /// <summary>
        /// The five rACmd integers are filled from AlphaCmdTbl whatever rACmdSupport says. Several
        /// rows set that flag false yet still give nonzero values here, so a consumer that must
        /// ignore these values for such models has to check rACmdSupport itself.
        /// </summary>
        public readonly int rACmdSystemDelay = 0;
        public readonly int rACmdFStartAdrs1 = 0;
        public readonly int rACmdFStartAdrs2 = 0;
        public readonly int rACmdNoiseAdj = 0;
        public readonly int rACmdSPLCalib = 0;
        /// <summary>
        /// None of the four strings is ever null after construction. The initializers and every
        /// name-table entry are non-null literals, and String.Copy of a non-null string returns a
        /// non-null string.
        /// </summary>
        public readonly string rMdlName = "";                   // protocol response name
        public readonly string rMdlShortName = "";              // window title name
        public readonly string rMdlInputFName = "";             // function name
        public readonly string rPartsSeriName = "";         // output file name
        /// <summary>
        /// The ten bool flags come from two tables: the first four from MdlInfoTbl and the other
        /// six from MdlFeatureTbl. Each flag stays false if its table has no row for rMdlType.
        /// </summary>
        public readonly bool rAmpSupport = false;
        public readonly bool rSlbSupport = false;
        public readonly bool rSlbwSupport = false;
        public readonly bool rACmdSupport = false;              // alpha command support
        public readonly bool rMrate3Support = false;
        public readonly bool rXT32Support = false;
        public readonly bool rLvlMatchSupport = false;
        public readonly bool rSubEQHTSupport = false;
        public readonly bool rLFCSupport = false;
        public readonly bool rReloadSupport = false;
        /// <summary>
        /// The default pair equals RESP_LEN1 / TOTALBLOCKNUM1, the same values the rows with the
        /// smaller length use. An unmatched index therefore behaves like those rows rather than
        /// raising an error.
        /// </summary>
        public readonly int rRespLength = RESP_LEN1;
        public readonly int rTotalSize = TOTALBLOCKNUM1;
        /// <summary>
        /// These two fields hold references to the static arrays, not copies. readonly stops
        /// reassignment of the field but not writes into its elements, so a write through
        /// rPTblAdvPara[i] or rPTblAlign[i, j] changes the table seen by every instance and every
        /// later construction. The initializers can name static fields declared further down
        /// because static initialization completes before any instance field initializer runs.
        /// </summary>
        public readonly string[] rPTblAdvPara = AdvParaTbl1;
        public readonly int[,] rPTblAlign = AlignIndex18;
        #endregion

        #region constructor

        /// <summary>
        /// Runs seven independent lookups, one per local table, each a linear scan that breaks at
        /// the first row whose types equals index. No block reads a field that another block sets,
        /// so the blocks could run in any sequence; only the assignment of rMdlType has to come
        /// first. A second row for the same model in a table is never reached. An index that has no
        /// row in a table leaves that table's fields at their declared defaults without throwing.
        /// </summary>
        public AvrModelElement(EnumModelIndex index)
            : base()
        {
            // Must stay the first statement, since each lookup loop below compares against this
            // field.
            this.rMdlType = index;

            // These local ints only choose the slot in l_ntbl where each name row is stored; they
            // are not EnumModelIndex values. The lookup matches on the stored types field, so slot
            // order has no effect on the result. The values run from 0 to 43 without gaps, which
            // fills every slot of the 44-element array.
            const int AVRX6200 = 0;
            const int AVRX4200 = 1;
            const int AV7702MK2 = 2;
            const int SR7010 = 3;
            const int SR6010 = 4;
            const int AVRX7200 = 5;
            const int AVRX5200 = 6;
            const int AVRX4100 = 7;
            const int AVRX3100 = 8;
            const int AV8802 = 9;
            const int AV7702 = 10;
            const int SR7009 = 11;
            const int SR6009 = 12;
            const int AVRS900 = 13;
            const int AVRS800 = 14;
            const int AVRX4000 = 15;
            const int AVRX3000 = 16;
            const int SR7008 = 17;
            const int SR6008 = 18;
            const int AVR4520 = 19;
            const int AVR4320 = 20;
            const int AVR3313 = 21;
            const int AVR2313 = 22;
            const int AV8801 = 23;
            const int AV7701 = 24;
            const int SR7007 = 25;
            const int SR6007 = 26;
            const int AVR5308UPG = 27;
            const int AVCA1HDUPG = 28;
            const int AVPA1HDUPG = 29;
            const int AVR3312 = 30;
            const int AVR2312 = 31;
            const int SR6006 = 32;
            const int AVR4311 = 33;
            const int AVR3311 = 34;
            const int AVRA100 = 35;
            const int SR7005 = 36;
            const int AV7005 = 37;
            const int AVR4810 = 38;
            const int AVR4310 = 39;
            const int AVR5308 = 40;
            const int AVR4308 = 41;
            const int AVR3808 = 42;
            const int AVPA1HD = 43;
            // CNT_MDL = AVPA1HD + 1 = 43 + 1 = 44 sizes l_ntbl, so it depends on AVPA1HD being the
            // largest constant. Adding a model means giving it a new constant, resetting CNT_MDL
            // to the new largest value plus one, and adding a row to each of the seven tables.
            const int CNT_MDL = AVPA1HD + 1;

            #region MdlNameTbl

            // Unlike the other tables, this one is sized first and then filled slot by slot. Every
            // slot must be assigned: an unassigned slot keeps the struct default with null
            // strings, and String.Copy throws ArgumentNullException if such a slot's types ever
            // equals rMdlType.
            MdlNameTbl[] l_ntbl = new MdlNameTbl[CNT_MDL];
            l_ntbl[ AVRX6200 ] = new MdlNameTbl(EnumModelIndex.AVRX6200, "RALRALIX AVR-X6200W", "X6200", "AUX1", "DNX6200-");
            l_ntbl[ AVRX4200 ] = new MdlNameTbl(EnumModelIndex.AVRX4200, "RALRALIX AVR-X4200W", "X4200", "AUX1", "DNX4200-");
            l_ntbl[ AV7702MK2 ] = new MdlNameTbl(EnumModelIndex.AV7702MK2, "Selbebex AV7702MK2", "7702MK2", "AUX1", "MZAV7702MK2-");
            l_ntbl[ SR7010 ] = new MdlNameTbl(EnumModelIndex.SR7010, "Selbebex SR7010", "7010", "AUX1", "MZSR7010-");
            l_ntbl[ SR6010 ] = new MdlNameTbl(EnumModelIndex.SR6010, "Selbebex SR6010", "6010", "AUX1", "MZSR6010-");
            l_ntbl[ AVRX7200 ] = new MdlNameTbl(EnumModelIndex.AVRX7200, "RALRALIX AVR-X7200W", "X7200", "AUX1", "DNX7200-");
            l_ntbl[ AVRX5200 ] = new MdlNameTbl(EnumModelIndex.AVRX5200, "RALRALIX AVR-X5200W", "X5200", "AUX1", "DNX5200-");
            l_ntbl[ AVRX4100 ] = new MdlNameTbl(EnumModelIndex.AVRX4100, "RALRALIX AVR-X4100W", "X4100", "AUX1", "DNX4100-");
            l_ntbl[ AVRX3100 ] = new MdlNameTbl(EnumModelIndex.AVRX3100, "RALRALIX AVR-X3100W", "X3100", "Blu-ray", "DNX3100-");
            l_ntbl[ AV8802 ] = new MdlNameTbl(EnumModelIndex.AV8802, "Selbebex AV8802", "8802", "AUX1", "MZAV8802-");
            l_ntbl[ AV7702 ] = new MdlNameTbl(EnumModelIndex.AV7702, "Selbebex AV7702", "7702", "AUX1", "MZAV7702-");
            l_ntbl[ SR7009 ] = new MdlNameTbl(EnumModelIndex.SR7009, "Selbebex SR7009", "7009", "AUX1", "MZSR7009-");
            l_ntbl[ SR6009 ] = new MdlNameTbl(EnumModelIndex.SR6009, "Selbebex SR6009", "6009", "AUX1", "MZSR6009-");
            l_ntbl[ AVRS900 ] = new MdlNameTbl(EnumModelIndex.AVRS900, "RALRALIX AVR-S900CI", "S900", "AUX1", "DNS900-");
            l_ntbl[ AVRS800 ] = new MdlNameTbl(EnumModelIndex.AVRS800, "RALRALIX AVR-S800CI", "S800", "Blu-ray", "DNS800-");
            l_ntbl[ AVRX4000 ] = new MdlNameTbl(EnumModelIndex.AVRX4000, "RALRALIX AVR-X4000", "X4000", "AUX1", "DNX4000-");
            l_ntbl[ AVRX3000 ] = new MdlNameTbl(EnumModelIndex.AVRX3000, "RALRALIX AVR-X3000", "X3000", "Blu-ray", "DNX3000-");
            l_ntbl[ SR7008 ] = new MdlNameTbl(EnumModelIndex.SR7008, "Selbebex SR7008", "7008", "AUX1", "MZSR7008-");
            l_ntbl[ SR6008 ] = new MdlNameTbl(EnumModelIndex.SR6008, "Selbebex SR6008", "6008", "AUX1", "MZSR6008-");
            l_ntbl[ AVR4520 ] = new MdlNameTbl(EnumModelIndex.AVR4520, "RALRALIX AVR-4520CI", "4520", "AUX1", "DN4520-");
            l_ntbl[ AVR4320 ] = new MdlNameTbl(EnumModelIndex.AVR4320, "RALRALIX AVR-4320CI", "4320", "AUX1", "DN4320-");
            l_ntbl[ AVR3313 ] = new MdlNameTbl(EnumModelIndex.AVR3313, "RALRALIX AVR-3313CI", "3313", "AUX1", "DN3313-");
            l_ntbl[ AVR2313 ] = new MdlNameTbl(EnumModelIndex.AVR2313, "RALRALIX AVR-2313CI", "2313", "AUX", "DN2313-");
            l_ntbl[ AV8801 ] = new MdlNameTbl(EnumModelIndex.AV8801, "Selbebex AV8801", "8801", "AUX1", "MZAV8801-");
            l_ntbl[ AV7701 ] = new MdlNameTbl(EnumModelIndex.AV7701, "Selbebex AV7701", "7701", "AUX1", "MZAV7701-");
            l_ntbl[ SR7007 ] = new MdlNameTbl(EnumModelIndex.SR7007, "Selbebex SR7007", "7007", "AUX1", "MZSR7007-");
            l_ntbl[ SR6007 ] = new MdlNameTbl(EnumModelIndex.SR6007, "Selbebex SR6007", "6007", "AUX", "MZSR6007-");
            l_ntbl[ AVR5308UPG ] = new MdlNameTbl(EnumModelIndex.AVR5308UPG, "RALRALIX AVR-5308 3D Edition", "5308", "V.AUX", "DN5308-");
            l_ntbl[ AVCA1HDUPG ] = new MdlNameTbl(EnumModelIndex.AVCA1HDUPG, "RALRALIX AVC-A1HD 3D Edition", "A1HD", "V.AUX", "DNA1HD-");
            l_ntbl[ AVPA1HDUPG ] = new MdlNameTbl(EnumModelIndex.AVPA1HDUPG, "RALRALIX AVP-A1HD 3D Edition", "A1HD", "V.AUX", "DNA1HD-");
            l_ntbl[ AVR3312 ] = new MdlNameTbl(EnumModelIndex.AVR3312, "RALRALIX AVR-3312CI", "3312", "V.AUX", "DN3312-");
            l_ntbl[ AVR2312 ] = new MdlNameTbl(EnumModelIndex.AVR2312, "RALRALIX AVR-2312CI", "2312", "V.AUX", "DN2312-");
            l_ntbl[ SR6006 ] = new MdlNameTbl(EnumModelIndex.SR6006, "Selbebex SR6006", "6006", "AUX1", "MZSR6006-");
            l_ntbl[ AVR4311 ] = new MdlNameTbl(EnumModelIndex.AVR4311, "RALRALIX AVR-4311CI", "4311", "V.AUX", "DN4311-");
            l_ntbl[ AVR3311 ] = new MdlNameTbl(EnumModelIndex.AVR3311, "RALRALIX AVR-3311CI", "3311", "V.AUX", "DN3311-");
            l_ntbl[ AVRA100 ] = new MdlNameTbl(EnumModelIndex.AVRA100, "RALRALIX AVR-A100", "A100", "V.AUX", "DNA100-");
            l_ntbl[ SR7005 ] = new MdlNameTbl(EnumModelIndex.SR7005, "Selbebex SR7005", "7005", "AUX1", "MZSR7005-");
            l_ntbl[ AV7005 ] = new MdlNameTbl(EnumModelIndex.AV7005, "Selbebex AV7005", "7005", "AUX1", "MZAV7005-");
            l_ntbl[ AVR4810 ] = new MdlNameTbl(EnumModelIndex.AVR4810, "RALRALIX AVR-4810CI", "", "", "");
            l_ntbl[ AVR4310 ] = new MdlNameTbl(EnumModelIndex.AVR4310, "RALRALIX AVR-4310CI", "", "", "");
            l_ntbl[ AVR5308 ] = new MdlNameTbl(EnumModelIndex.AVR5308, "RALRALIX AVR-5308CI", "", "", "");
            l_ntbl[ AVR4308 ] = new MdlNameTbl(EnumModelIndex.AVR4308, "RALRALIX AVR-4308CI", "", "", "");
            l_ntbl[ AVR3808 ] = new MdlNameTbl(EnumModelIndex.AVR3808, "RALRALIX AVR-3808CI", "", "", "");
            l_ntbl[ AVPA1HD ] = new MdlNameTbl(EnumModelIndex.AVPA1HD, "", "", "", "");

            // Walks the slots in index order, where GetLength(0) is CNT_MDL, and stops at the
            // first slot whose types equals rMdlType. With no match, all four name fields keep
            // their declared initializers.
            for (int i = 0; i < l_ntbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_ntbl[i].types)
                {
                    // String.Copy returns a new string with the same characters, so these fields
                    // are separate string instances from the table text while still comparing
                    // equal to it.
                    this.rMdlName = System.String.Copy(l_ntbl[i].names);
                    this.rMdlShortName = System.String.Copy(l_ntbl[i].s_names);
                    this.rMdlInputFName = System.String.Copy(l_ntbl[i].func_names);
                    this.rPartsSeriName = System.String.Copy(l_ntbl[i].serial_names);
                    break;
                }
            }
            #endregion

            #region MdlParaTbl

            // Row order here does not depend on the name table's slot constants, because matching
            // uses types alone. Columns map in order to adc, byp_cut, subw_lvl and sys_delay, so
            // the first row gives rADCLineup 2.82037f, rBypassCut -0.5f, rSubWLevel -1f and
            // rSystemDelay 149. One row writes -0f for byp_cut; it compares equal to 0f, so every
            // comparison treats it like the rows that write 0f.
            MdlParaTbl[] l_ptbl =
            {            
	            new MdlParaTbl( EnumModelIndex.AVRX6200,		2.82037f,   -0.5f,   -1f,    149 ),
	            new MdlParaTbl( EnumModelIndex.AVRX4200,        2.115f,     -1f,     -1f,    127 ),
	            new MdlParaTbl( EnumModelIndex.AV7702MK2,       2.115f,     -1f,     -1f,    127 ),
	            new MdlParaTbl( EnumModelIndex.SR7010,          2.115f,     -1f,     -1f,    127 ),
	            new MdlParaTbl( EnumModelIndex.SR6010,          2.115f,     -1f,     -1f,    149 ),
	            new MdlParaTbl( EnumModelIndex.AVRX7200,        2.82037f,   -1f,     -1f,    127 ),
	            new MdlParaTbl( EnumModelIndex.AVRX5200,		2.82037f,   -1f,     -1f,    150 ),
	            new MdlParaTbl( EnumModelIndex.AVRX4100,        2.115f,     -1f,     -1f,    150 ),
	            new MdlParaTbl( EnumModelIndex.AVRX3100,        2.115f,     -0.5f,   -1f,    147 ),
	            new MdlParaTbl( EnumModelIndex.AV8802,          2.82037f,   -1f,     -1f,    127 ),
	            new MdlParaTbl( EnumModelIndex.AV7702,          2.115f,     -1f,     -1f,    150 ),
	            new MdlParaTbl( EnumModelIndex.SR7009,          2.115f,     -1f,     -1f,    150 ),
	            new MdlParaTbl( EnumModelIndex.SR6009,          2.115f,     -0f,     -1f,    147 ),
	            new MdlParaTbl( EnumModelIndex.AVRS900,         2.115f,     0f,      -1f,    150 ),
	            new MdlParaTbl( EnumModelIndex.AVRS800,         2.115f,     0f,      -1f,    147 ),
	            new MdlParaTbl( EnumModelIndex.AVRX4000,		2.115f,     0f,      -1f,    150 ),
                new MdlParaTbl( EnumModelIndex.AVRX3000,        2.115f,     0f,     -1f,     147 ),
                new MdlParaTbl( EnumModelIndex.SR7008,          2.115f,     0f,      -1f,    150 ),
                new MdlParaTbl( EnumModelIndex.SR6008,          2.115f,     0f,      -1f,    147 ),
                new MdlParaTbl( EnumModelIndex.AVR4520,         2.82037f,   -0.5f,   0f,     160 ),
                new MdlParaTbl( EnumModelIndex.AVR4320,         2.82037f,   0.5f,    0f,     160 ),
                new MdlParaTbl( EnumModelIndex.AVR3313,         2.115f,     0f,      0f,     141 ),
                new MdlParaTbl( EnumModelIndex.AVR2313,         2.115f,     0f,      0f,     141 ),
                new MdlParaTbl( EnumModelIndex.AV8801,          2.82037f,   -0.5f,   0f,     160 ),
                new MdlParaTbl( EnumModelIndex.AV7701,          2.115f,     0f,      0f,     141 ),
                new MdlParaTbl( EnumModelIndex.SR7007,          2.115f,     0f,      0f,     141 ),
                new MdlParaTbl( EnumModelIndex.SR6007,          2.115f,     0f,      0f,     141 ),
                new MdlParaTbl( EnumModelIndex.AVR5308UPG,      2.51785f,   -2f,     -1f,    183 ),
                new MdlParaTbl( EnumModelIndex.AVCA1HDUPG,      2.51785f,   -2f,     -1f,    183 ),
                new MdlParaTbl( EnumModelIndex.AVPA1HDUPG,      2.51785f,   -2f,     -1f,    183 ),
                new MdlParaTbl( EnumModelIndex.AVR3312,         2.115f,     0.5f,    -1f,    141 ),
                new MdlParaTbl( EnumModelIndex.AVR2312,         2.115f,     0.5f,    -1f,    166 ),
                new MdlParaTbl( EnumModelIndex.SR6006,          2.115f,     0.5f,    -1f,    141 ),
                new MdlParaTbl( EnumModelIndex.AVR4311,         2.8251f,    0.5f,    0f,     143 ),
                new MdlParaTbl( EnumModelIndex.AVR3311,         2.000f,     1.0f,    -1f,    164 ),
                new MdlParaTbl( EnumModelIndex.AVRA100,         2.8251f,	0.5f,    0f,     143 ),
                new MdlParaTbl( EnumModelIndex.SR7005,          2.000f,     1.0f,    -1f,    164 ),
                new MdlParaTbl( EnumModelIndex.AV7005,          2.000f,     1.0f,    -1f,    164 ),
	            new MdlParaTbl( EnumModelIndex.AVR4810,			0f,         0f,      -1f,	0	),
	            new MdlParaTbl( EnumModelIndex.AVR4310,			0f,         0f,      1f,	    0	),
	            new MdlParaTbl( EnumModelIndex.AVR5308,			0f,         0f,      0f,	    0	),
	            new MdlParaTbl( EnumModelIndex.AVR4308,			0f,         0f,      0f,	    0	),
	            new MdlParaTbl( EnumModelIndex.AVR3808,			0f,         0f,      0f,	    0	),
	            new MdlParaTbl( EnumModelIndex.AVPA1HD,			0f,         0f,      0f,	    0	)
            };

            // Copies the four parameters from the first matching row only. With no match, the
            // floats stay 0.0f and rSystemDelay stays 0.
            for (int i = 0; i < l_ptbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_ptbl[i].types)
                {
                    this.rADCLineup = l_ptbl[i].adc;
                    this.rBypassCut = l_ptbl[i].byp_cut;
                    this.rSubWLevel = l_ptbl[i].subw_lvl;
                    this.rSystemDelay = l_ptbl[i].sys_delay;
                    break;
                }
            }
            #endregion

            #region AlphaCmdTbl

            // Columns map in order to acmd_sys_delay, acmd_f_adrs1, acmd_f_adrs2, acmd_noise_adj
            // and acmd_spl_calib. The first 38 rows share one pattern: a nonzero first value, 21
            // or 27 second, zeros third and fourth, and 45 last. The trailing rows depart from it:
            // one puts 24 second and 20480 third, the next puts 222 fourth and 29 last, and the
            // final four are all zeros.
            AlphaCmdTbl[] l_pctbl =
            {
	            new AlphaCmdTbl(EnumModelIndex.AVRX6200,		3104,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRX4200,		2687,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AV7702MK2,		2687,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.SR7010,			2687,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.SR6010,			3104,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRX7200,		2687,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRX5200,		3125,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRX4100,		3125,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRX3100,		3083,		27,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AV8802,			2687,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AV7702,			3125,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.SR7009,			3125,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.SR6009,			3083,		27,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRS900,			3125,		21,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRS800,			3083,		27,		0,		0,		45	),
	            new AlphaCmdTbl(EnumModelIndex.AVRX4000,		3125,		21,		0,		0,		45	),
                new AlphaCmdTbl(EnumModelIndex.AVRX3000,        3083,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.SR7008,          3125,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.SR6008,          3083,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR4520,         3333,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR4320,         3333,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR3313,         2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR2313,         2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AV8801,          3333,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AV7701,          2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.SR7007,          2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.SR6007,          2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR5308UPG,      3813,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVCA1HDUPG,      3813,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVPA1HDUPG,      3813,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR3312,         2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR2312,         3458,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.SR6006,          2938,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR4311,         2979,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR3311,         3417,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVRA100, 	    2979,		21,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.SR7005,          3417,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AV7005,          3417,		27,		0,		0,		45  ),
                new AlphaCmdTbl(EnumModelIndex.AVR4810,		    0,          24,		20480,	0,		45),
	            new AlphaCmdTbl(EnumModelIndex.AVR4310,			0,          0,      0,      222,	29),
	            new AlphaCmdTbl(EnumModelIndex.AVR5308,			0,          0,      0,      0,	    0),
	            new AlphaCmdTbl(EnumModelIndex.AVR4308,			0,          0,      0,      0,	    0),
	            new AlphaCmdTbl(EnumModelIndex.AVR3808,			0,			0,      0,      0,	    0),
	            new AlphaCmdTbl(EnumModelIndex.AVPA1HD,			0,			0,      0,      0,	    0)
            };

            // All five integers come from one row, so they always describe the same model. If this
            // table has no row for the index, all five stay 0.
            for (int i = 0; i < l_pctbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_pctbl[i].types)
                {
                    this.rACmdSystemDelay = l_pctbl[i].acmd_sys_delay;
                    this.rACmdFStartAdrs1 = l_pctbl[i].acmd_f_adrs1;
                    this.rACmdFStartAdrs2 = l_pctbl[i].acmd_f_adrs2;
                    this.rACmdNoiseAdj = l_pctbl[i].acmd_noise_adj;
                    this.rACmdSPLCalib = l_pctbl[i].acmd_spl_calib;
                    break;
                }
            }
            #endregion

            #region MdlInfoTbl

            // Columns map in order to b_amp, b_slb, b_slbw and b_acmd. b_slb and b_slbw are true
            // only within the last six rows and never both in one row. b_acmd is true in every row
            // except those six and three others, and b_amp is false in seven rows.
            MdlInfoTbl[] l_ifotbl =
            {
	            new MdlInfoTbl(EnumModelIndex.AVRX6200,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRX4200,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AV7702MK2,	false,  false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.SR7010,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.SR6010,       true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRX7200,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRX5200,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRX4100,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRX3100,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AV8802,		false,  false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AV7702,		false,  false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.SR7009,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.SR6009,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRS900,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRS800,		true,   false,  false,  true    ),
	            new MdlInfoTbl(EnumModelIndex.AVRX4000,		true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVRX3000,     true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.SR7008,       true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.SR6008,       true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR4520,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR4320,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR3313,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR2313,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AV8801,       false,  false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AV7701,       false,  false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.SR7007,       true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.SR6007,       true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR5308UPG,   true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVCA1HDUPG,   true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVPA1HDUPG,   false,  false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR3312,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR2312,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.SR6006,       true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR4311,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.AVR3311,      true,   false,  false,  false   ),
                new MdlInfoTbl(EnumModelIndex.AVRA100,      true,   false,  false,  true    ),
                new MdlInfoTbl(EnumModelIndex.SR7005,       true,   false,  false,  false   ),
                new MdlInfoTbl(EnumModelIndex.AV7005,       false,  false,  false,  false   ),
                new MdlInfoTbl(EnumModelIndex.AVR4810,      true,	true,	false,	false	),
                new MdlInfoTbl(EnumModelIndex.AVR4310,      true,	true,	false,	false	),
                new MdlInfoTbl(EnumModelIndex.AVR5308,      true,	false,	true,	false	),
                new MdlInfoTbl(EnumModelIndex.AVR4308,      true,	true,	false,	false	),
                new MdlInfoTbl(EnumModelIndex.AVR3808,      true,	true,	false,	false	),
                new MdlInfoTbl(EnumModelIndex.AVPA1HD,      true,	false,	true,	false	)
            };

            // Copies the four flags from the first matching row. With no match all four stay
            // false, exactly as in an all-false row, so false cannot tell an unlisted model from a
            // listed one.
            for (int i = 0; i < l_ifotbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_ifotbl[i].types)
                {
                    this.rAmpSupport = l_ifotbl[i].b_amp;
                    this.rSlbSupport = l_ifotbl[i].b_slb;
                    this.rSlbwSupport = l_ifotbl[i].b_slbw;
                    this.rACmdSupport = l_ifotbl[i].b_acmd;
                    break;
                }
            }
            #endregion

            #region MdlFilterTbl

            // Each row names one of the two constant pairs, so the matching row decides both
            // rRespLength and rTotalSize together. The first row gives 16384 and 128; the ninth
            // row gives 8192 and 64.
            MdlFilterTbl[] l_fitbl =
            {
                new MdlFilterTbl(       EnumModelIndex.AVRX6200,	    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRX4200,		RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AV7702MK2,	    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.SR7010,		    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.SR6010,		    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRX7200,		RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRX5200,		RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRX4100,		RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRX3100,		RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AV8802,		    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AV7702,		    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.SR7009,		    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.SR6009,		    RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVRS900,		    RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRS800,		    RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVRX4000,		RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVRX3000,        RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.SR7008,          RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.SR6008,          RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVR4520,         RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVR4320,         RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVR3313,         RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVR2313,         RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AV8801,          RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AV7701,          RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.SR7007,          RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.SR6007,          RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVR5308UPG,      RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVCA1HDUPG,      RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVPA1HDUPG,      RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVR3312,         RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVR2312,         RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.SR6006,          RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVR4311,         RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.AVR3311,         RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AVRA100,         RESP_LEN2,          TOTALBLOCKNUM2  ),
                new MdlFilterTbl(       EnumModelIndex.SR7005,          RESP_LEN1,          TOTALBLOCKNUM1  ),
                new MdlFilterTbl(       EnumModelIndex.AV7005,          RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVR4810,			RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVR4310,			RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVR5308,			RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVR4308,			RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVR3808,			RESP_LEN1,          TOTALBLOCKNUM1  ),
	            new MdlFilterTbl(       EnumModelIndex.AVPA1HD,			RESP_LEN1,          TOTALBLOCKNUM1  )
            };

            // Both values come from a single row, so the quotient of 128 from the constants holds
            // for every listed model. With no match, the declared RESP_LEN1 and TOTALBLOCKNUM1
            // defaults remain.
            for (int i = 0; i < l_fitbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_fitbl[i].types)
                {
                    this.rRespLength = l_fitbl[i].resp_len;
                    this.rTotalSize = l_fitbl[i].totalBlockNum;
                    break;
                }
            }
            #endregion

            #region MdlptrTbl

            // Each row picks one label array and one alignment table. AlignIndex30 goes to eleven
            // of the first twelve rows, AlignIndex14 to the last four rows, and AlignIndex18 to
            // every other row. AdvParaTbl2 goes to the five rows starting at AVR5308UPG, to three
            // later rows, and to the last six; every other row gets AdvParaTbl1.
            MdlptrTbl[] l_ptptrtbl =
            {
	            new MdlptrTbl(EnumModelIndex.AVRX6200,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AVRX4200,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AV7702MK2,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.SR7010,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.SR6010,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AVRX7200,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AVRX5200,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AVRX4100,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AVRX3100,		AdvParaTbl1,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AV8802,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.AV7702,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.SR7009,		AdvParaTbl1,     AlignIndex30 ),
	            new MdlptrTbl(EnumModelIndex.SR6009,		AdvParaTbl1,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AVRS900,		AdvParaTbl1,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AVRS800,		AdvParaTbl1,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AVRX4000,		AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVRX3000,      AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.SR7008,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.SR6008,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR4520,       AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR4320,       AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR3313,       AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR2313,       AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AV8801,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AV7701,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.SR7007,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.SR6007,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR5308UPG,    AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVCA1HDUPG,    AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVPA1HDUPG,    AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR3312,       AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR2312,       AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.SR6006,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR4311,       AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVR3311,       AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AVRA100,       AdvParaTbl2,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.SR7005,        AdvParaTbl1,     AlignIndex18 ),
                new MdlptrTbl(EnumModelIndex.AV7005,        AdvParaTbl1,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AVR4810, 		AdvParaTbl2,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AVR4310, 		AdvParaTbl2,     AlignIndex18 ),
	            new MdlptrTbl(EnumModelIndex.AVR5308, 		AdvParaTbl2,     AlignIndex14 ),
	            new MdlptrTbl(EnumModelIndex.AVR4308, 		AdvParaTbl2,     AlignIndex14 ),
	            new MdlptrTbl(EnumModelIndex.AVR3808, 		AdvParaTbl2,     AlignIndex14 ),
	            new MdlptrTbl(EnumModelIndex.AVPA1HD, 		AdvParaTbl2,     AlignIndex14 )
            };

            // Stores references to the selected static arrays, so instances whose models pick the
            // same arrays share them. With no match, rPTblAdvPara stays AdvParaTbl1 and rPTblAlign
            // stays AlignIndex18.
            for (int i = 0; i < l_ptptrtbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_ptptrtbl[i].types)
                {
                    this.rPTblAdvPara = l_ptptrtbl[i].p_adv_para;
                    this.rPTblAlign = l_ptptrtbl[i].p_align;
                    break;
                }
            }
            #endregion

            #region MdlFeatureTbl

            // Columns map in order to mrate3, xt32, lvl_match, subeqht, lfc and reload. mrate3 is
            // true in every row except the last six. Where xt32 is false, every later column is
            // false too, except two of the trailing six rows that set only lvl_match.
            MdlFeatureTbl[] l_fetbl =
            {
	            new MdlFeatureTbl(EnumModelIndex.AVRX6200,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AVRX4200,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AV7702MK2,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.SR7010,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.SR6010,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AVRX7200,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AVRX5200,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AVRX4100,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AVRX3100,		    true,   false,  false,  false,  false,  false   ),
	            new MdlFeatureTbl(EnumModelIndex.AV8802,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AV7702,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.SR7009,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.SR6009,		    true,   false,  false,  false,  false,  false   ),
	            new MdlFeatureTbl(EnumModelIndex.AVRS900,		    true,   true,   true,   true,   true,   true    ),
	            new MdlFeatureTbl(EnumModelIndex.AVRS800,		    true,   false,  false,  false,  false,  false   ),
	            new MdlFeatureTbl(EnumModelIndex.AVRX4000,		    true,   true,   true,   true,   true,   true    ),
                new MdlFeatureTbl(EnumModelIndex.AVRX3000,          true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.SR7008,            true,   true,   true,   true,   true,   true    ),
                new MdlFeatureTbl(EnumModelIndex.SR6008,            true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR4520,           true,   true,   true,   true,   true,   false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR4320,           true,   true,   true,   true,   true,   false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR3313,           true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR2313,           true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AV8801,            true,   true,   true,   true,   true,   false   ),
                new MdlFeatureTbl(EnumModelIndex.AV7701,            true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.SR7007,            true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.SR6007,            true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR5308UPG,        true,   true,   true,   false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVCA1HDUPG,        true,   true,   true,   true,   false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVPA1HDUPG,        true,   true,   true,   false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR3312,           true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR2312,           true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.SR6006,            true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR4311,           true,   true,   true,   true,   false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVR3311,           true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AVRA100,           true,   true,   true,   false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.SR7005,            true,   false,  false,  false,  false,  false   ),
                new MdlFeatureTbl(EnumModelIndex.AV7005,            true,   false,  false,  false,  false,  false   ),
	            new MdlFeatureTbl(EnumModelIndex.AVR4810,			false,	false,	true,	false,	false,	false	),
	            new MdlFeatureTbl(EnumModelIndex.AVR4310,			false,	false,	true,	false,	false,	false	),
	            new MdlFeatureTbl(EnumModelIndex.AVR5308,			false,	false,	false,	false,	false,	false	),
	            new MdlFeatureTbl(EnumModelIndex.AVR4308,			false,	false,	false,	false,	false,	false	),
	            new MdlFeatureTbl(EnumModelIndex.AVR3808,			false,	false,	false,	false,	false,	false	),
	            new MdlFeatureTbl(EnumModelIndex.AVPA1HD,			false,	false,	false,	false,	false,	false	)
            };

            // Copies all six flags from the first matching row. With no match, all six stay false.
            for (int i = 0; i < l_fetbl.GetLength(0); ++i)
            {
                if (this.rMdlType == l_fetbl[i].types)
                {
                    this.rMrate3Support = l_fetbl[i].mrate3;
                    this.rXT32Support = l_fetbl[i].xt32;
                    this.rLvlMatchSupport = l_fetbl[i].lvl_match;
                    this.rSubEQHTSupport = l_fetbl[i].subeqht;
                    this.rLFCSupport = l_fetbl[i].lfc;
                    this.rReloadSupport = l_fetbl[i].reload;
                    break;
                }
            }
            #endregion
        }
        #endregion

        #region private static member

        /// <summary>
        /// Both label arrays have three entries, so code that indexes rPTblAdvPara can rely on
        /// indexes 0 to 2 whichever array the model picked.
        /// </summary>
        private static string[] AdvParaTbl1 = { "Light", "Medium", "Heavy" };
        private static string[] AdvParaTbl2 = { "Day", "Evening", "Midnight" };

        /// <summary>
        /// Each alignment table is a two-column int[,] whose first column equals the row position,
        /// so row r reads {r, value} and GetLength(0) gives the row count. Here there are 12 rows,
        /// and the second column is a permutation of 0 to 11; row 3, for example, maps to 7.
        /// </summary>
        private static int[,] AlignIndex12 =
        {
		    {0,  0},		//0
		    {1,  2},		//1		index0
		    {2,  1},        //2		index1
		    {3,  7},        //3		index2
		    {4,  9},		//4		index3
		    {5, 11},        //5		index4
		    {6, 10},        //6		index5
		    {7,  8},        //7		index6
		    {8,  6},        //8		index7
		    {9,  3},        //9		index8
		    {10, 4},		//10	index9
		    {11, 5}         //11	index10
        };

        /// <summary>
        /// 16 rows. The second column covers 0 to 13 but maps rows 4 and 5 both to 9, and rows 10
        /// and 11 both to 8. The mapping is therefore not one-to-one, and inverting it loses one
        /// row of each pair.
        /// </summary>
        private static int[,] AlignIndex14 =
        {
		    {0,  0},		//0
		    {1,  2},		//1		index0
		    {2,  1},        //2		index1
		    {3,  7},        //3		index2
		    {4,  9},		//4		index3
		    {5,  9},        //5		index3.5
		    {6, 11},        //6		index4
		    {7, 13},        //7		index5
		    {8, 12},        //8		index6
		    {9, 10},        //9		index7
		    {10,  8},		//10	index8
		    {11,  8},		//11	index8.5
		    {12,  6},		//12	index9
		    {13,  3},		//13	index10
		    {14,  4},		//14	index11
		    {15,  5}        //15	index12
        };

        /// <summary>
        /// 20 rows. The first 16 are identical to AlignIndex14, and rows 16 to 19 add the values 14
        /// to 17, so the repeated targets 9 and 8 carry over. This table is also the declared
        /// default for rPTblAlign, so a model with no pointer-table row gets it.
        /// </summary>
        private static int[,] AlignIndex18 =
        {
		    {0,  0},		//0
		    {1,  2},		//1		index0
		    {2,  1},        //2		index1
		    {3,  7},        //3		index2
		    {4,  9},		//4		index3
		    {5,  9},        //5		index3.5
		    {6, 11},        //6		index4
		    {7, 13},        //7		index5
		    {8, 12},        //8		index6
		    {9, 10},        //9		index7
		    {10,  8},		//10	index8
		    {11,  8},		//11	index8.5
		    {12,  6},		//12	index9
		    {13,  3},		//13	index10
		    {14,  4},		//14	index11
		    {15,  5},       //15	index12
		    {16, 14},		//16	index13
		    {17, 15},		//17	index14
		    {18, 16},		//18	index15 (16)
            {19, 17}        //19	index16 (17)
        };

        /// <summary>
        /// 30 rows with distinct second-column values. The values reach 35, but 8 to 11, 30 and 31
        /// never occur, so an array indexed by them needs at least 36 entries, not 30. Rows 0 to 3,
        /// 7, 8 and 12 to 16 carry the same values as in AlignIndex18.
        /// </summary>
        private static int[,] AlignIndex30 =
        {
		    {0,  0},		//0
		    {1,  2},		//1		index0
		    {2,  1},        //2		index1
		    {3,  7},        //3		index2
		    {4, 19},		//4		index3 (19)
		    {5, 21},        //5		index4 (21)
		    {6, 23},        //6		index5 (23)
		    {7, 13},        //7		index6
		    {8, 12},        //8		index7
		    {9, 22},        //9		index8 (22)
		    {10, 20},		//10	index9 (20)
		    {11, 18},		//11	index10 (18)
		    {12,  6},		//12	index11
		    {13,  3},		//13	index12
		    {14,  4},		//14	index13
		    {15,  5},       //15	index14
		    {16, 14},		//16	index15
		    {17, 24},		//17	index16 (24)
		    {18, 34},		//18	index17 (34)
            {19, 25},		//19	index18 (25)
            {20, 15},		//20	index19 (15)
            {21, 17},		//21	index20 (17)
            {22, 33},		//22	index21 (33)
            {23, 27},		//23	index22 (27)
            {24, 29},		//24	index23 (29)
            {25, 28},		//25	index24 (28)
            {26, 26},		//26	index25 (26)
		    {27, 32},		//27	index26 (32)
		    {28, 16},		//28	index27 (16)
		    {29, 35}		//29	index28 (35)
        };

        #endregion

        #region private struct
        /// <summary>
        /// Row shape for the name table. The constructor reads every string through String.Copy, so
        /// none of them may be null in a row that can match.
        /// </summary>
        public struct MdlNameTbl
        {
            public EnumModelIndex types;
            public string names;
            public string s_names;
            public string func_names;
            public string serial_names;

            public MdlNameTbl(EnumModelIndex tmp_type, string tmp_name
                                                , string tmp_s_name
                                                , string tmp_func_name
                                                , string tmp_serial_name)
            {
                this.types = tmp_type;
                this.names = tmp_name;
                this.s_names = tmp_s_name;
                this.func_names = tmp_func_name;
                this.serial_names = tmp_serial_name;
            }
        }

        /// <summary>
        /// Row shape for MdlParaTbl. Its three floats and one int are copied one-for-one into
        /// rADCLineup, rBypassCut, rSubWLevel and rSystemDelay.
        /// </summary>
        public struct MdlParaTbl
        {
            public EnumModelIndex types;
            public float adc;
            public float byp_cut;
            public float subw_lvl;
            public int sys_delay;

            public MdlParaTbl(EnumModelIndex tmp_type, float tmp_adc
                                                        , float tmp_byp_cut 
                                                        , float tmp_subw_lvl
                                                        , int tmp_sys_delay)
            {
                this.types = tmp_type;
                this.adc = tmp_adc;
                this.byp_cut = tmp_byp_cut;
                this.subw_lvl = tmp_subw_lvl;
                this.sys_delay = tmp_sys_delay;
            }
        }

        /// <summary>
        /// Row shape for AlphaCmdTbl. Its five ints go one-for-one into the five rACmd fields, and
        /// the positional constructor arguments follow the field order declared here.
        /// </summary>
        public struct AlphaCmdTbl
        {
            public EnumModelIndex types;
            public int acmd_sys_delay;
            public int acmd_f_adrs1;
            public int acmd_f_adrs2;
            public int acmd_noise_adj;
            public int acmd_spl_calib;

            public AlphaCmdTbl(EnumModelIndex tmp_type, int tmp_acmd_sys_delay
                                                        , int tmp_acmd_f_adrs1
                                                        , int tmp_acmd_f_adrs2
                                                        , int tmp_acmd_noise_adj
                                                        , int tmp_acmd_spl_calib)
            {
                this.types = tmp_type;
                this.acmd_sys_delay = tmp_acmd_sys_delay;
                this.acmd_f_adrs1 = tmp_acmd_f_adrs1;
                this.acmd_f_adrs2 = tmp_acmd_f_adrs2;
                this.acmd_noise_adj = tmp_acmd_noise_adj;
                this.acmd_spl_calib = tmp_acmd_spl_calib;
            }
        }

        /// <summary>
        /// Row shape for MdlInfoTbl. The four bools feed rAmpSupport, rSlbSupport, rSlbwSupport and
        /// rACmdSupport in that order. All four share the type bool, so swapping two constructor
        /// arguments compiles without error and silently swaps the flags.
        /// </summary>
        public struct MdlInfoTbl
        {
            public EnumModelIndex types;
            public bool b_amp;
            public bool b_slb;
            public bool b_slbw;
            public bool b_acmd;

            public MdlInfoTbl(EnumModelIndex tmp_type, bool tmp_b_amp
                                                    , bool tmp_b_slb
                                                    , bool tmp_b_slbw
                                                    , bool tmp_b_acmd)
            {
                this.types = tmp_type;
                this.b_amp = tmp_b_amp;
                this.b_slb = tmp_b_slb;
                this.b_slbw = tmp_b_slbw;
                this.b_acmd = tmp_b_acmd;
            }
        }

        /// <summary>
        /// Row shape for MdlFilterTbl. Nothing in the struct ties resp_len to totalBlockNum, so
        /// only the way the rows are written keeps each length paired with its block count.
        /// </summary>
        public struct MdlFilterTbl
        {
            public EnumModelIndex types;
            public int resp_len;
            public int totalBlockNum;

            public MdlFilterTbl(EnumModelIndex tmp_type, int tmp_resp_len
                                                        , int tmp_totalBlockNum)
            {
                this.types = tmp_type;
                this.resp_len = tmp_resp_len;
                this.totalBlockNum = tmp_totalBlockNum;
            }
        }

        /// <summary>
        /// Row shape for MdlptrTbl. It holds references to the static arrays, so the table rows and
        /// the resulting instance fields all point at the same array objects.
        /// </summary>
        public struct MdlptrTbl
        {
            public EnumModelIndex types;
            public string[] p_adv_para;
            public int[,] p_align;

            public MdlptrTbl(EnumModelIndex tmp_type, string[] tmp_p_adv_para
                                                    , int[,] tmp_p_align)
            {
                this.types = tmp_type;
                this.p_adv_para = tmp_p_adv_para;
                this.p_align = tmp_p_align;
            }
        }

        /// <summary>
        /// Row shape for MdlFeatureTbl: six bools in positional order, feeding the six feature
        /// flags. As with MdlInfoTbl, swapped arguments compile without error and move a flag to
        /// the wrong field.
        /// </summary>
        public struct MdlFeatureTbl
        {
            public EnumModelIndex types;
            public bool mrate3;
            public bool xt32;
            public bool lvl_match;
            public bool subeqht;
            public bool lfc;
            public bool reload;

            public MdlFeatureTbl(EnumModelIndex tmp_type, bool tmp_mrate3
                                                        , bool tmp_xt32
					                                    , bool tmp_lvl_match
                                                        , bool tmp_subeqht
                                                        , bool tmp_lfc
                                                        , bool tmp_reload)
            {
                this.types = tmp_type;
                this.mrate3 = tmp_mrate3;
                this.xt32 = tmp_xt32;
                this.lvl_match = tmp_lvl_match;
                this.subeqht = tmp_subeqht;
                this.lfc = tmp_lfc;
                this.reload = tmp_reload;
            }
        }
        #endregion
    }
    #endregion
}
