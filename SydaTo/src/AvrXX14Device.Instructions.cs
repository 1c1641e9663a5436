/*
 * Returns the help text for each screen listed in MultEQProScreen, as a complete RTF document
 * picked by the screen value passed to GetInstructions. Most screens get a fixed string. The
 * input, measurement and save texts are built at call time from brand.brandName(),
 * mdl.rMdlInputFName and mdl.rMdlShortName, read from other members of this partial class. The
 * model short name picks rear-panel or front-panel wording, and mdl.rLFCSupport decides whether
 * two texts gain an extra bullet. Screens with no text, and any value without a case, get null, so
 * the caller must cope with having no document to show.
 */
using Lanteno.MultEQ4;

namespace SydaTo
{
    public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
    {
        #region IMultEQDevice Members

        /// <summary>
        /// Each non-null result is a whole RTF document opening with {\rtf1 and closing with the
        /// final brace, so it can be loaded into a rich-text viewer unchanged. Some screens return
        /// the same text on every call. The others read mdl and brand at call time, so the text
        /// follows whatever model and brand those members hold when the screen is asked for.
        /// </summary>
        public string GetInstructions(MultEQProScreen screen)
        {
            // Every case either returns or holds a block whose paths all return, as C# requires
            // with no fall-through. Adding a screen therefore means adding a case that returns.
            // Otherwise that screen reaches the default branch and gets null.
            switch (screen)
            {

                // Two labels share one body, so both AmplifierGainMatching and Unknown get null
                // and no instructions panel content.
                case MultEQProScreen.AmplifierGainMatching:
                case MultEQProScreen.Unknown:
                    return null;

               // A fixed text with two bullets. It depends on no model or brand data, so every
               // device gets identical wording.
               case MultEQProScreen.ZoneConfiguration:
                    // The header sets the font table: f0 is the Symbol font used for each bullet
                    // marker and f1 is Arial for the text. \fi-360\li360\tx360 makes a hanging
                    // indent: the first line starts 360 twips left of a 360-twip left margin, with
                    // a tab stop at 360. Since 1440 twips make an inch, text after \tab lines up
                    // 0.25 inch in while the marker sits at the margin. \fs16 is in half-points,
                    // so 16 gives 8 pt. The two regular literals are joined with +, so every
                    // backslash is doubled in source.
                    return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Assign channels to Main zone.\\par" +
                            "\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Set the Amp Assign, Pre-out Assign, XLR Out Polarity and Subwoofer Configuration in the receiver or preamplifier menus as necessary. If these settings are changed after completing the MultEQ Pro calibration, MultEQ cannot be enabled and the calibration will have to be performed again with the new settings.\\par\\par}";

                // A fixed text for the room-size screen. The strings are joined by the compiler,
                // and no device data is inserted.
                case MultEQProScreen.RoomDimensions:
                    // Each later bullet repeats only \f0, the marker escape, \tab and \f1, because
                    // the paragraph format set by \pard and the indents carries over from the
                    // first bullet until the next \pard. A new bullet that starts its own \pard
                    // must restate \fi-360\li360\tx360, or it loses the hanging indent.
                    return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Enter the dimensions of your customer\\rquote s room.\\par\\f0\\'b7\\tab\\f1 Your customer\\rquote s room information can be saved to your account on the Lanteno Installer Web Site. Visit \\ul installer.lanteno.com\\ulnone  or see the \\ldblquote Installation Manual\\rdblquote  for more details.\\par" +
                    "\\f0\\'b7\\tab\\f1 Enter the dimensions of your customer\\rquote s room.\\par\\par}";

                // A fixed three-bullet text for the equipment-information screen. Its last bullet
                // says that what is entered there does not change the calculation.
                case MultEQProScreen.EquipmentInfo:
                    // The first bullet uses a plain apostrophe, while the next uses the RTF
                    // \rquote control word. Both give readable text in RTF, so mixing them is
                    // harmless but shows up as a small difference in how the quote is drawn.
                    return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Enter information about your customer's equipment.\\par" +
                    "\\f0\\'b7\\tab\\f1 Your customer\\rquote s equipment information can be saved to your account on the Lanteno Installer Web Site. Visit \\ul installer.lanteno.com\\ulnone  or see the \\ldblquote Installation Manual\\rdblquote  for more details.\\par" +
                            "\\f0\\'b7\\tab\\f1 Equipment information doesn't influence the calculation results.\\par\\par}";


                // Picks the connection wording by model. Three specific short names get rear-panel
                // text, and every other model falls through to the front-panel text after the
                // checks.
                case MultEQProScreen.InputConfiguration:

                    {
                        // The comparison is C# string equality, which is ordinal and
                        // case-sensitive. A short name that differs only in letter case, or that
                        // has surrounding spaces, does not match and gets the front-panel wording.
                        if (mdl.rMdlShortName == "X3000")
                        {
                            // The literal mixes verbatim segments (@"..."), where a single
                            // backslash is written, with regular segments, where it is doubled.
                            // Both forms yield identical RTF text. For example, @"\rdblquote" and
                            // "\\ldblquote" each put one backslash before the control word. When
                            // editing, the escaping must match the form of the segment being
                            // changed. The brand and input names are spliced in unescaped, so they
                            // are expected to be plain text without braces or backslashes.
                            return @"{\rtf1\ansi\ansicpg932\deff0\deflang1033\deflangfe1041{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 Connect the Calibrated Preamplifier \ldblquote LINE OUT\rdblquote  cable to the " + brand.brandName() + " receiver's rear panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input. \par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                            "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices. \\par" +
                                "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use). \\par\\par}";
                        }

                        // Same text as the previous branch, including the rear-panel wording. Only
                        // the short name that selects it differs.
                        if (mdl.rMdlShortName == "S800")
                        {
                            return @"{\rtf1\ansi\ansicpg932\deff0\deflang1033\deflangfe1041{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 Connect the Calibrated Preamplifier \ldblquote LINE OUT\rdblquote  cable to the " + brand.brandName() + " receiver's rear panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input. \par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                            "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices. \\par" +
                                "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use). \\par\\par}";
                        }

                        // The third rear-panel model. Its text is character-for-character the same
                        // as the two branches above.
                        if (mdl.rMdlShortName == "X3100")
                        {
                            return @"{\rtf1\ansi\ansicpg932\deff0\deflang1033\deflangfe1041{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 Connect the Calibrated Preamplifier \ldblquote LINE OUT\rdblquote  cable to the " + brand.brandName() + " receiver's rear panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input. \par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                            "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices. \\par" +
                                "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use). \\par\\par}";
                        }

                        // The fallback for any model short name not matched above. The text is the
                        // same as the rear-panel branches except the panel word is "front". The
                        // first line is a verbatim literal ending in "\f1 ", and the sentence
                        // continues in a regular literal on the next line.
                        return @"{\rtf1\ansi\ansicpg932\deff0\deflang1033\deflangfe1041{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 " +
                        "Connect the Calibrated Preamplifier \\ldblquote LINE OUT\\rdblquote  cable to the " + brand.brandName() + " receiver's front panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input. \par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                            "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices. \\par" +
                                "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use). \\par\\par}";
                    }

                // Builds the longest help text. A short lead-in line is followed by a bulleted
                // list, and the rear/front panel wording is again chosen by model short name in
                // the same way as the input screen.
                case MultEQProScreen.Measurement:

                    {
                        // Same three-way short-name check as the input screen. Here the first
                        // match returns at once, and later checks are reached only when earlier
                        // ones fail.
                        if (mdl.rMdlShortName == "X3000")
                        {                        
                            // This header declares \ansicpg1252 and has no \deflangfe, unlike the
                            // other screens' headers. The lead-in paragraph uses \pard with no
                            // indents, then a second \pard restarts the paragraph format with the
                            // 360-twip hanging indent for the bullets. Removing that second \pard
                            // with its indent words would put every bullet flush left.
                            return @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\cf0\f1\fs16 Before beginning measurements...\par\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 " +
                                "Connect the Calibrated Preamplifier \\ldblquote LINE OUT\\rdblquote  cable to the " + brand.brandName() + " receiver's rear panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input.\par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                                "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices.\\par" +
                                    "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use).\\par" +
                                    "\\f0\\'b7\\tab\\f1 Press the \\ldblquote Measure\\rdblquote  button to begin room measurements.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring 8-12 positions for average-sized rooms.\\par\\f0\\'b7\\tab\\f1 Avoid taking measurements far off-axis from the main speakers.\\par" +
                                    "\\f0\\'b7\\tab\\f1 Only measure at positions where people will commonly listen.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring at least three positions on the couch facing the TV and three more positions about 3 ft. (1 m) in front of the couch, parallel to the first three. Measurements against the back or side walls should be avoided.\\par" +
                                "\\f0\\'b7\\tab\\f1 Click the \\ldblquote Undo Last\\rdblquote  button to erase your previous measurement.\\par\\f0\\'b7\\tab\\f1 Click the \\ldblquote Clear All\\rdblquote  button to erase all your previous measurements.\\par" +
                                    "\\f0\\'b7\\tab\\f1 Load previously saved measurements (\\ldblquote .amd\\rdblquote  files) at any time while at the Measurement screen.\\par" +
                                    "\\f0\\'b7\\tab\\f1 Loading measurement will clear any existing measurements. Be sure to have set the Zone Configuration to match that of the saved measurements file, or unexpected results may occur.\\par\\f0\\'b7\\tab\\f1 You may save measurements after the first measurement position is measured.\\par\\par" +
                                    "}";
                        }

                        {
                            // The extra braces only open a nested statement block and do not
                            // change the logic. Both checks inside behave like the X-branch above
                            // and return on a match.
                            if (mdl.rMdlShortName == "S800")
                            {
                                // Identical text to the first measurement branch. Any wording
                                // change must be made in every copy, or models will show different
                                // instructions.
                                return @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\cf0\f1\fs16 Before beginning measurements...\par\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 " +
                                    "Connect the Calibrated Preamplifier \\ldblquote LINE OUT\\rdblquote  cable to the " + brand.brandName() + " receiver's rear panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input.\par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                                    "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use).\\par" +
                                        "\\f0\\'b7\\tab\\f1 Press the \\ldblquote Measure\\rdblquote  button to begin room measurements.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring 8-12 positions for average-sized rooms.\\par\\f0\\'b7\\tab\\f1 Avoid taking measurements far off-axis from the main speakers.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Only measure at positions where people will commonly listen.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring at least three positions on the couch facing the TV and three more positions about 3 ft. (1 m) in front of the couch, parallel to the first three. Measurements against the back or side walls should be avoided.\\par" +
                                    "\\f0\\'b7\\tab\\f1 Click the \\ldblquote Undo Last\\rdblquote  button to erase your previous measurement.\\par\\f0\\'b7\\tab\\f1 Click the \\ldblquote Clear All\\rdblquote  button to erase all your previous measurements.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Load previously saved measurements (\\ldblquote .amd\\rdblquote  files) at any time while at the Measurement screen.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Loading measurement will clear any existing measurements. Be sure to have set the Zone Configuration to match that of the saved measurements file, or unexpected results may occur.\\par\\f0\\'b7\\tab\\f1 You may save measurements after the first measurement position is measured.\\par\\par" +
                                        "}";
                            }
                            // Last rear-panel model for the measurement screen. If this does not
                            // match either, control leaves the block and reaches the front-panel
                            // return below.
                            if (mdl.rMdlShortName == "X3100")
                            {
                                // The same rear-panel measurement text again. The brand name and
                                // input name inserted here come from the same members as in the
                                // other branches.
                                return @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\cf0\f1\fs16 Before beginning measurements...\par\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 " +
                                    "Connect the Calibrated Preamplifier \\ldblquote LINE OUT\\rdblquote  cable to the " + brand.brandName() + " receiver's rear panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input.\par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                                    "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use).\\par" +
                                        "\\f0\\'b7\\tab\\f1 Press the \\ldblquote Measure\\rdblquote  button to begin room measurements.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring 8-12 positions for average-sized rooms.\\par\\f0\\'b7\\tab\\f1 Avoid taking measurements far off-axis from the main speakers.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Only measure at positions where people will commonly listen.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring at least three positions on the couch facing the TV and three more positions about 3 ft. (1 m) in front of the couch, parallel to the first three. Measurements against the back or side walls should be avoided.\\par" +
                                    "\\f0\\'b7\\tab\\f1 Click the \\ldblquote Undo Last\\rdblquote  button to erase your previous measurement.\\par\\f0\\'b7\\tab\\f1 Click the \\ldblquote Clear All\\rdblquote  button to erase all your previous measurements.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Load previously saved measurements (\\ldblquote .amd\\rdblquote  files) at any time while at the Measurement screen.\\par" +
                                        "\\f0\\'b7\\tab\\f1 Loading measurement will clear any existing measurements. Be sure to have set the Zone Configuration to match that of the saved measurements file, or unexpected results may occur.\\par\\f0\\'b7\\tab\\f1 You may save measurements after the first measurement position is measured.\\par\\par" +
                                        "}";
                            }
                        }

                        // The fallback for every other model. It matches the rear-panel
                        // measurement text except that it says "front panel". Because this return
                        // ends the case body, the Measurement case never falls into
                        // DetectionResults.
                        return @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\froman\fprq2\fcharset2 Symbol;}{\f1\fswiss\fprq2\fcharset0 Arial;}{\f2\froman\fprq1\fcharset128 \'82\'6c\'82\'72 \'82\'6f\'83\'53\'83\'56\'83\'62\'83\'4e;}}{\colortbl ;\red0\green0\blue0;}\viewkind4\uc1\pard\cf0\f1\fs16 Before beginning measurements...\par\pard\fi-360\li360\tx360\cf0\f0\fs16\'b7\tab\f1 " +
                        "Connect the Calibrated Preamplifier \\ldblquote LINE OUT\\rdblquote  cable to the " + brand.brandName() + " receiver's front panel \\ldblquote " + mdl.rMdlInputFName + @"\rdblquote  Left channel audio input.\par\f0\'b7\tab\f1 When taking measurements, the mic tip should always be placed at ear level pointing directly at the ceiling.\par" +
                            "\\f0\\'b7\\tab\\f1 Make the room as quiet as possible. Background noise can disrupt the room measurements. Close windows, silence cell phones, televisions, radios, air conditioners, fluorescent lights, appliances, light dimmers, or other devices.\\par" +
                                "\\f0\\'b7\\tab\\f1 Cell phones should be placed away from all audio electronics during the measurement process as Radio Frequency Interference (RFI) may cause measurement disruptions (even if the cell phone is not in use).\\par" +
                                "\\f0\\'b7\\tab\\f1 Press the \\ldblquote Measure\\rdblquote  button to begin room measurements.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring 8-12 positions for average-sized rooms.\\par\\f0\\'b7\\tab\\f1 Avoid taking measurements far off-axis from the main speakers.\\par" +
                                "\\f0\\'b7\\tab\\f1 Only measure at positions where people will commonly listen.\\par\\f0\\'b7\\tab\\f1 Lanteno recommends measuring at least three positions on the couch facing the TV and three more positions about 3 ft. (1 m) in front of the couch, parallel to the first three. Measurements against the back or side walls should be avoided.\\par" +
                            "\\f0\\'b7\\tab\\f1 Click the \\ldblquote Undo Last\\rdblquote  button to erase your previous measurement.\\par\\f0\\'b7\\tab\\f1 Click the \\ldblquote Clear All\\rdblquote  button to erase all your previous measurements.\\par" +
                                "\\f0\\'b7\\tab\\f1 Load previously saved measurements (\\ldblquote .amd\\rdblquote  files) at any time while at the Measurement screen.\\par" +
                                "\\f0\\'b7\\tab\\f1 Loading measurement will clear any existing measurements. Be sure to have set the Zone Configuration to match that of the saved measurements file, or unexpected results may occur.\\par\\f0\\'b7\\tab\\f1 You may save measurements after the first measurement position is measured.\\par\\par" +
                                "}";
                    }

                // A fixed text for the results screen. Nothing from the model or brand is
                // inserted.
                case MultEQProScreen.DetectionResults:

                    // Two bullets, and the second is a long single paragraph. The RTF ends with
                    // \par\par}, giving an empty trailing paragraph and closing the document's
                    // outer group.
                    return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 The crossovers are listed in the order of  recommendation.\\par\\f0\\'b7\\tab\\f1 Your customer\\rquote s \\ldblquote Dist\\rdblquote , \\ldblquote Trim\\rdblquote  and \\ldblquote Crossover\\rdblquote  information can be saved to your account on the Lanteno Installer Web Site. You can also create customer certificates that display this information. Visit installer.lanteno.com or see the \\ldblquote Installation Manual\\rdblquote  for more details.\\par\\par}";

                // The target-curve help is a fixed text. It is built from regular literals for the
                // first and last parts and verbatim literals for the three curve descriptions.
                case MultEQProScreen.FilterOptions:

                    // The verbatim segments that follow write each control word with a single
                    // backslash, while this regular segment doubles them. All of them join into
                    // one string, so the bullets come out with the same format either way.
                    return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Choose an Lanteno target curve from the \\ldblquote Target Curve\\ldblquote  menu.\\par\\f0\\'b7\\tab\\f1 The Lanteno target curves are based on the size and absorptive characteristics of the room.\\par" +
                            @"\f0\'b7\tab\f1 The High Frequency Roll-off 1 introduces a slight roll-off at high frequencies that accounts for the balance between direct and reflected sound for small to medium size rooms (room volume less than 2500 cu. ft.)\par" +
                            @"\f0\'b7\tab\f1 The High Frequency Roll-off 2 introduces a slightly greater roll-off at high frequencies that restores the balance between direct and reflected sound for medium to large size rooms (room volume between 2500 and 5000 cu. ft.)\par" +
                            @"\f0\'b7\tab\f1 The SMPTE 202M curve is an international standard for the high frequency roll-off applied in a typical 500-seat movie theater. It is appropriate for professional mixing spaces and dubbing stages that must be calibrated for film sound postproduction.  It can also be used in extremely large playback spaces (room volume greater than 5000 cu. ft.)\par" +
                            "\\f0\\'b7\\tab\\f1 It is recommended that you engage the \\lquote Midrange Compensation\\rquote  option for your first listening test (this is selected by default). Midrange compensation is sometimes necessary to correct for the directivity differences that often occur in that frequency range due to the crossover circuitry or horn-loaded speakers. You can later return to this screen and disengage this option if you prefer.\\par" +
                            "\\f0\\'b7\\tab\\f1 Press the \\ldblquote Design\\rdblquote  button to launch the Target Curve Designer. Refer to the latest Lanteno MultEQ Pro User Guide for more information on this feature. Visit installer.lanteno.com for the latest user guides.\\par\\par}";

                // The save-results text names the receiver by brand and model short name in its
                // button label. The only difference between the two branches is a closing LFC
                // bullet.
                case MultEQProScreen.SaveResults:
                    // Any rLFCSupport value other than false goes to the else branch and gets the
                    // extra LFC Containment bullet.
                    if (mdl.rLFCSupport == false)
                    {
                        // The first bullet inserts the model's input name and the brand name. The
                        // second bullet repeats the brand name and places mdl.rMdlShortName inside
                        // the quoted button caption. For a model whose short name is "ABC", the
                        // caption reads Save Permanently to ABC.
                        return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Immediately disconnect the mic from the \\ldblquote " + mdl.rMdlInputFName + "\\rdblquote  Left channel audio input on the " + brand.brandName() + " receiver.\\par\\f0\\'b7\\tab\\f1 " +
                                "Transfer the correction filters and save to " + brand.brandName() + " receiver by clicking the \\ldblquote Save Permanently to " + mdl.rMdlShortName + "\\rdblquote  button.\\par\\f0\\'b7\\tab\\f1 The transfer status bar will indicate the progress of the transfer. It may take a few minutes.\\par" +
                                "\\f0\\'b7\\tab\\f1 After the transfer is done, the \\ldblquote Turn MultEQ On\\rdblquote  and \\ldblquote Turn MultEQ Off\\rdblquote  buttons can be used for the demo.\\par\\par}";
                    }
                    else
                    {
                        // The same three bullets as the branch above, plus a final bullet about
                        // LFC Containment Amount. Edits to the shared bullets must be copied into
                        // both branches.
                        return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Immediately disconnect the mic from the \\ldblquote " + mdl.rMdlInputFName + "\\rdblquote  Left channel audio input on the " + brand.brandName() + " receiver.\\par\\f0\\'b7\\tab\\f1 " +
                            "Transfer the correction filters and save to " + brand.brandName() + " receiver by clicking the \\ldblquote Save Permanently to " + mdl.rMdlShortName + "\\rdblquote  button.\\par\\f0\\'b7\\tab\\f1 The transfer status bar will indicate the progress of the transfer. It may take a few minutes.\\par" +
                            "\\f0\\'b7\\tab\\f1 After the transfer is done, the \\ldblquote Turn MultEQ On\\rdblquote  and \\ldblquote Turn MultEQ Off\\rdblquote  buttons can be used for the demo.\\par\\f0\\'b7\\tab\\f1 LFC Containment Amount - Adjusts the amount of low frequency containment.  Use higher settings if you have close neighbors or more acoustically transparent walls. \\par\\par}";
                    }

                // Dynamic Volume help. As with save results, the text depends only on whether the
                // model supports LFC.
                case MultEQProScreen.DynamicVolume:

                    // Models without LFC support get two slider bullets and the closing paragraph,
                    // without the LFC bullet.
                    if (mdl.rLFCSupport == false)
                    {
                        // The second literal is verbatim, so its \ldblquote and \rdblquote use
                        // single backslashes. It also holds the final \par\par} that closes the
                        // RTF group the regular first segment opened.
                        return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Use the sliders to adjust the amount of Dynamic Volume effect for each of the preset values.\\par\\f0\\'b7\\tab\\f1 If more than one preset is available, the \\ldblquote heavier\\rdblquote  end of one slider is nearly equivalent to the \\ldblquote lighter\\rdblquote  end of the next slider.  It is strongly recommended that spacing be maintained between the settings of adjacent presets so that a noticeable difference is experienced when different presets are selected.\\par" +
                            @"\f0\'b7\tab\f1 In most cases, all three sliders should be moved together.  I.e., in a highly reverberant room, all sliders should be moved toward the \ldblquote heavier\rdblquote  end of their range, while in a very \ldblquote dry\rdblquote  room, all sliders should be moved toward the \ldblquote lighter\rdblquote  end of their range.\par\par}";
                    }
                    else
                    {
                        // Identical to the branch above up to the last slider bullet. The verbatim
                        // tail then adds the LFC Containment bullet before the closing \par\par}.
                        return "{\\rtf1\\ansi\\ansicpg932\\deff0\\deflang1033\\deflangfe1041{\\fonttbl{\\f0\\froman\\fprq2\\fcharset2 Symbol;}{\\f1\\fswiss\\fprq2\\fcharset0 Arial;}{\\f2\\froman\\fprq1\\fcharset128 \\'82\\'6c\\'82\\'72 \\'82\\'6f\\'83\\'53\\'83\\'56\\'83\\'62\\'83\\'4e;}}{\\colortbl ;\\red0\\green0\\blue0;}\\viewkind4\\uc1\\pard\\fi-360\\li360\\tx360\\cf0\\f0\\fs16\\'b7\\tab\\f1 Use the sliders to adjust the amount of Dynamic Volume effect for each of the preset values.\\par\\f0\\'b7\\tab\\f1 If more than one preset is available, the \\ldblquote heavier\\rdblquote  end of one slider is nearly equivalent to the \\ldblquote lighter\\rdblquote  end of the next slider.  It is strongly recommended that spacing be maintained between the settings of adjacent presets so that a noticeable difference is experienced when different presets are selected.\\par" +
                            @"\f0\'b7\tab\f1 In most cases, all three sliders should be moved together.  I.e., in a highly reverberant room, all sliders should be moved toward the \ldblquote heavier\rdblquote  end of their range, while in a very \ldblquote dry\rdblquote  room, all sliders should be moved toward the \ldblquote lighter\rdblquote  end of their range.\par\f0\'b7\tab\f1 LFC Containment Amount - Adjusts the amount of low frequency containment.  Use higher settings if you have close neighbors or more acoustically transparent walls. \par\par}";
                    }

                // Catches every screen value without its own case, including values added to the
                // enumeration later, and returns null just like the explicit no-text screens.
                default:
                    return null;
            }
        }
    }
#endregion
}
