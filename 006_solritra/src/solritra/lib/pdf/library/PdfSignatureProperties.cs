/*
 * Turns signature-appearance settings from two input shapes into calls on a PDF signing profile.
 * setDisplaySignatureHSM reads a key/value config from a Files object and switches on exact
 * upper-case keys to fill locals that start at defaults. setDisplaySignatureSOLRITRA reads typed
 * fields and optional lists from an InforSignature. Both apply settings in the same order:
 * signature image and background, visible-signature placement, font, a text template built from
 * braced tokens, then optional layer-0 icons. Font, alignment and color arrive as integer codes
 * that both methods map to the same enum values, and every result lands in the profile passed in.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using solritra.lib.common;
using solritra.lib.common.library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace solritra.lib.pdf.library
{
    /// <summary>
    /// Holds only static methods and no state, so each call configures nothing but the profile it
    /// is given.
    /// </summary>
    public class PdfSignatureProperties
    {
        /// <summary>
        /// Each setting starts at a default, is overwritten by any matching key, and is then pushed
        /// into profile. Keys not in the switch are ignored, and matching is exact, so a lower-case
        /// key has no effect. With a null or empty config every default stays: the signature is
        /// visible, is placed from an empty pageNo1 and coordinate, and its text is ': {signby}'
        /// and ': {date}' on two lines.
        /// </summary>
        public static void setDisplaySignatureHSM(PdfProfile profile,Files file)
        {
            string pageNo1 = "";
            string coordinate = "";
            string rectangleOffset1 = "";
            string rectangleSize1 = "";
            string identifier1 = "";
            DefaultFont font = DefaultFont.D_Times;
            float fontsize = 12;
            float lineSpacing = 1.5f;
            TextAlignment ali = TextAlignment.ALIGN_LEFT;
            DefaultColor color = DefaultColor.BLACK;
            bool moreSignaturePosition = false;
            bool visibleSignature = true;
            bool showSignerInfo = true;
            string signerInfoPrefix = "";
            bool showDatetime = true;
            string datetimePrefix = "";
            // The local current time is passed on only while showDatetime stays true.
            DateTime SignTime = DateTime.Now;
            string formatTime = "dd/MM/yyyy";
            bool showReason = false;
            string signReasonPrefix = "";
            string signReason = "";
            bool showLocation = false;
            string locationPrefix = "";
            string location = "";
            bool showEmail = false;
            string emailPrefix = "";
            bool showSignIcon = false;
            byte[] signIcon = null;
            string signIconPositon = "";
            byte[] signatureImage = null;
            // IMAGE_LEFT is the default side here, whereas setDisplaySignatureSOLRITRA falls back
            // to IMAGE_RIGHT.
            ImageProfile imageProfile = ImageProfile.IMAGE_LEFT;
            if (file.config_display_signature != null && file.config_display_signature.Count > 0)
            {
                foreach (KeyValuePair<string, object> item in file.config_display_signature)
                {
                    string key = item.Key;
                    object value = item.Value;
                    switch (key)
                    {
                        case "VISIBLESIGNATURE":
                            visibleSignature = Publib._attemptConvertBool(value);
                            break;
                        case "SIGNATUREIMAGE":
                            // Base64 is decoded as the key is read. Invalid text throws
                            // FormatException out of the method, and anything already sent to
                            // profile, such as an earlier BACKGROUND, stays applied.
                            signatureImage = Convert.FromBase64String(Publib._getValueToString(value));
                            break;
                        case "TEXTDIRECTION":
                            // Only the exact value LEFTTORIGHT changes anything, and it moves the
                            // image to the right. Any other text keeps IMAGE_LEFT.
                            if (Publib._getValueToString(value) == "LEFTTORIGHT") { imageProfile = ImageProfile.IMAGE_RIGHT; }
                            break;
                        case "BACKGROUND":
                            byte[] background = Convert.FromBase64String(Publib._getValueToString(value));
                            // Unlike the signature image, the background reaches profile straight
                            // away, inside the loop.
                            profile.SetBackground(background);
                            break;
                        case "PAGENO":
                            pageNo1 = Publib._getValueToString(value);
                            break;
                        case "COORDINATE":
                            coordinate = Publib._getValueToString(value);
                            break;
                        case "SHOWSIGNERINFO":
                            showSignerInfo = Publib._attemptConvertBool(value);
                            break;
                        case "SIGNERINFOPREFIX":
                            signerInfoPrefix = Publib._getValueToString(value);
                            break;
                        case "SHOWDATETIME":
                            showDatetime = Publib._attemptConvertBool(value);
                            break;
                        case "DATETIMEPREFIX":
                            datetimePrefix = Publib._getValueToString(value);
                            break;
                        case "SIGNTIME":
                            SignTime = Publib._convertToDataTime(Publib._getValueToString(value));
                            break;
                        case "FORMATTIME":
                            formatTime = Publib._getValueToString(value);
                            break;
                        case "SHOWREASON":
                            showReason = Publib._attemptConvertBool(value);
                            break;
                        case "SIGNREASONPREFIX":
                            signReasonPrefix = Publib._getValueToString(value);
                            break;
                        case "SIGNREASON":
                            signReason = Publib._getValueToString(value);
                            break;
                        case "SHOWLOCATION":
                            showLocation = Publib._attemptConvertBool(value);
                            break;
                        case "LOCATIONPREFIX":
                            locationPrefix = Publib._getValueToString(value);
                            break;
                        case "LOCATION":
                            location = Publib._getValueToString(value);
                            break;
                        case "SHOWEMAIL":
                            showEmail = Publib._attemptConvertBool(value);
                            break;
                        case "EMAILPREFIX":
                            emailPrefix = Publib._getValueToString(value);
                            break;
                        case "RECTANGLEOFFSET":
                            // Offset and size are used only when POSITIONIDENTIFIER is non-blank.
                            // Without an identifier, placement uses PAGENO and COORDINATE instead.
                            rectangleOffset1 = Publib._getValueToString(value);
                            break;
                        case "RECTANGLESIZE":
                            rectangleSize1 = Publib._getValueToString(value);
                            break;
                        case "POSITIONIDENTIFIER":
                            identifier1 = Publib._getValueToString(value);
                            break;
                        case "MORESIGNATUREPOSITION":
                            moreSignaturePosition = Publib._attemptConvertBool(value);
                            break;
                        case "FONTFAMILY":
                            // Codes 0–5 must stay in the same order as the fonts array in
                            // setDisplaySignatureSOLRITRA. Any other code gives Times.
                            int fontInt = Publib._attemptConvertInt(value);
                            switch (fontInt)
                            {
                                case 0:
                                    font = DefaultFont.D_Arial;
                                    break;
                                case 1:
                                    font = DefaultFont.D_Georigia;
                                    break;
                                case 2:
                                    font = DefaultFont.D_Tahoma;
                                    break;
                                case 3:
                                    font = DefaultFont.D_Times;
                                    break;
                                case 4:
                                    font = DefaultFont.D_Verdana;
                                    break;
                                case 5:
                                    font = DefaultFont.S_Scripture;
                                    break;
                                default:
                                    font = DefaultFont.D_Times;
                                    break;
                            }
                            break;
                        case "FONTSIZE":
                            fontsize = Publib._attemptConvertFloat(value);
                            break;
                        case "LINESPACING":
                            lineSpacing = Publib._attemptConvertFloat(value);
                            break;
                        case "TEXTALIGNMENT":
                            // 0 gives left, 1 right and 2 center. Any other code, negatives
                            // included, gives left, the same result as the bounds check on the
                            // alis array in setDisplaySignatureSOLRITRA.
                            int aliInt = Publib._attemptConvertInt(value);
                            switch (aliInt)
                            {
                                case 0:
                                    ali = TextAlignment.ALIGN_LEFT;
                                    break;
                                case 1:
                                    ali = TextAlignment.ALIGN_RIGHT;
                                    break;
                                case 2:
                                    ali = TextAlignment.ALIGN_CENTER;
                                    break;
                                default:
                                    ali = TextAlignment.ALIGN_LEFT;
                                    break;
                            }
                            break;
                        case "TEXTCOLOR":
                            int corInt = Publib._attemptConvertInt(value);
                            // Codes 0–12 follow the same order as the cors array in
                            // setDisplaySignatureSOLRITRA. There is no default case, so a code
                            // outside 0–12 leaves the color black.
                            switch (corInt)
                            {
                                case 0:
                                    color = DefaultColor.WHITE;
                                    break;
                                case 1:
                                    color = DefaultColor.LIGHT_GRAY;
                                    break;
                                case 2:
                                    color = DefaultColor.GRAY;
                                    break;
                                case 3:
                                    color = DefaultColor.DARK_GRAY;
                                    break;
                                case 4:
                                    color = DefaultColor.BLACK;
                                    break;
                                case 5:
                                    color = DefaultColor.RED;
                                    break;
                                case 6:
                                    color = DefaultColor.PINK;
                                    break;
                                case 7:
                                    color = DefaultColor.ORANGE;
                                    break;
                                case 8:
                                    color = DefaultColor.YELLOW;
                                    break;
                                case 9:
                                    color = DefaultColor.GREEN;
                                    break;
                                case 10:
                                    color = DefaultColor.MAGENTA;
                                    break;
                                case 11:
                                    color = DefaultColor.CYAN;
                                    break;
                                case 12:
                                    color = DefaultColor.BLUE;
                                    break;
                            }
                            break;
                        case "SHOWSIGNICON":
                            showSignIcon = Publib._attemptConvertBool(value);
                            break;
                        case "SIGNICON":
                            signIcon = Convert.FromBase64String(Publib._getValueToString(value));
                            break;
                        case "SIGNICONPOSITON":
                            signIconPositon = Publib._getValueToString(value);
                            break;
                    }
                }
            }
            // Applied after the loop, so TEXTDIRECTION takes effect whether it came before or
            // after SIGNATUREIMAGE in the config.
            if (signatureImage != null)
            {
                profile.SetImage(signatureImage, imageProfile);
            }
            //********************************************************SetVisibleSignature*****************************************************
            if (visibleSignature)
            {
                // There are three placement cases: an identifier with a page, an identifier alone
                // (offset and size without a page), or no identifier, which places by page and
                // coordinate. Trim makes a whitespace-only identifier or page count as absent.
                if (identifier1.Trim() != "")
                {
                    if (pageNo1.Trim() != "")
                    {
                        profile.SetVisibleSignature(pageNo1, rectangleOffset1, rectangleSize1, identifier1);
                    }
                    else
                    {
                        profile.SetVisibleSignature(rectangleOffset1, rectangleSize1, identifier1);
                    }
                }
                else
                {
                    profile.SetVisibleSignature(pageNo1, coordinate);
                }
            }
            // Runs even when visibleSignature is false. It reuses the same pageNo1 and coordinate
            // as the main placement rather than taking a separate position.
            if (moreSignaturePosition)
            {
                profile.AddMoreSignaturePosition(pageNo1, coordinate);
            }
            //******************************************************SetFont***********************************************************
            profile.SetFont(font, fontsize, lineSpacing, ali, color);
            //*******************************************************SetTextContent***************************************************
            string textContent = "";
            // Lines are appended in a fixed order (reason, signer, date, location, email), each
            // ending in a newline, and the braced tokens go to SetTextContent as written. The
            // reason line gets its prefix with no colon. The others get prefix plus ': ', so an
            // empty prefix still leaves a leading colon.
            if (showReason)
            {
                // SetReason, SetSigningTime and SetLocation are called only when their line is
                // shown.
                profile.SetReason(signReason);
                textContent = textContent + signReasonPrefix + "{reason}" + "\n";
            }
            if (showSignerInfo) { textContent = textContent + signerInfoPrefix + ": {signby}" + "\n"; }
            if (showDatetime)
            {
                profile.SetSigningTime(SignTime, formatTime);
                textContent = textContent + datetimePrefix + ": {date}" + "\n";
            }
            if (showLocation)
            {
                profile.SetLocation(location);
                textContent = textContent + locationPrefix + ": {location}" + "\n";
            }
            if (showEmail) { textContent = textContent + emailPrefix + ": {email}" + "\n"; }
            // Removes the final newline. Example: signer prefix 'Signer' and date prefix 'Date',
            // with reason, location and email off, give 'Signer: {signby}\nDate: {date}'. With
            // every flag off the text is empty.
            textContent = textContent.TrimEnd('\n');
            profile.SetTextContent(textContent);
            //******************************************************AddLayer0Icon*************************************************************
            if (showSignIcon)
            {
                // signIcon and signIconPositon come only from the SIGNICON and SIGNICONPOSITON
                // keys. If those keys are missing, null and an empty string are passed.
                profile.AddLayer0Icon(signIcon, signIconPositon);
            }
        }
        /// <summary>
        /// Runs the same pipeline as setDisplaySignatureHSM from the typed fields of
        /// inforSignature, and adds lists of identifier positions, coordinate positions and icons.
        /// Placement takes the identifier list first, then the coordinate list, then the single
        /// fields. Unlike the HSM path, a blank prefix drops its ': ', the signer line can carry
        /// additionSignerInfo, and isPlaceAll is forwarded to profile.
        /// </summary>
        public static void setDisplaySignatureSOLRITRA(PdfProfileCMS profile,solritra.lib.common.InforSignature inforSignature)
        {
            // Only signIcon, signatureImage and backgroundImage can keep these initial values.
            // Every other local is reassigned from inforSignature before use, so defaults such as
            // 'dd/MM/yyyy' or a font size of 12 never reach profile.
            string pageNo1 = "";
            string coordinate = "";
            string rectangleOffset1 = "";
            string rectangleSize1 = "";
            string identifier1 = "";
            float fontsize = 12;
            float lineSpacing = 1.5f;
            string signerInfoPrefix = "";
            bool showDatetime = true;
            string datetimePrefix = "";
            DateTime SignTime = DateTime.Now;
            string formatTime = "dd/MM/yyyy";
            bool showReason = false;
            string signReasonPrefix = "";
            string signReason = "";
            bool showLocation = false;
            string locationPrefix = "";
            string location = "";
            bool showEmail = false;
            string emailPrefix = "";
            bool showSignIcon = false;
            byte[] signIcon = null;
            string signIconPositon = "";
            byte[] signatureImage = null;
            byte[] backgroundImage = null;
            List<PositionIdentifier> positionIdentifier = null;
            List<PositionCoorDinate> positionCoorDinate = null;
            List<SignIcon> listSignIcon = null;
            // Lookup tables indexed by the integer codes. Their order matches the switches in
            // setDisplaySignatureHSM, so a given code means the same value in both input shapes.
            DefaultColor[] cors = new DefaultColor[] { DefaultColor.WHITE, DefaultColor.LIGHT_GRAY, DefaultColor.GRAY, DefaultColor.DARK_GRAY,
                                                       DefaultColor.BLACK, DefaultColor.RED, DefaultColor.PINK, DefaultColor.ORANGE,
                                                       DefaultColor.YELLOW, DefaultColor.GREEN, DefaultColor.MAGENTA, DefaultColor.CYAN, DefaultColor.BLUE};
            TextAlignment[] alis = new TextAlignment[] { TextAlignment.ALIGN_LEFT, TextAlignment.ALIGN_RIGHT, TextAlignment.ALIGN_CENTER };
            DefaultFont[] fonts = new DefaultFont[] { DefaultFont.D_Arial, DefaultFont.D_Georigia, DefaultFont.D_Tahoma, DefaultFont.D_Times, DefaultFont.D_Verdana, DefaultFont.S_Scripture };
            // Reset before placement. It becomes true below only when a second valid identifier
            // position is added.
            profile.isArrayPositionIdentifier = false;
            ImageProfile imageProfile;
            // Enum.TryParse accepts a member name (case-sensitive) or a number. Anything else,
            // empty text included, falls back to IMAGE_RIGHT.
            imageProfile = Enum.TryParse(Publib._getValueToString(inforSignature.sigImagePosition), out imageProfile) ? imageProfile : ImageProfile.IMAGE_RIGHT;
            
            positionIdentifier = inforSignature.listPositionIdentifier;
            positionCoorDinate = inforSignature.listPositionCoorDinate;
            listSignIcon = inforSignature.listSignIcon;
            bool visibleSignature = Publib._attemptConvertBool(inforSignature.visibleSignature);
            
            // Empty text skips decoding, so no image or background is set. Non-empty text that is
            // not Base64 throws FormatException.
            if (Publib._getValueToString(inforSignature.signatureImage) != "")
            {
                signatureImage = Convert.FromBase64String(Publib._getValueToString(inforSignature.signatureImage));
            }
            if (Publib._getValueToString(inforSignature.backgroundImage) != "")
            {
                backgroundImage = Convert.FromBase64String(Publib._getValueToString(inforSignature.backgroundImage));
            }
            
            if (signatureImage != null)
            {
                profile.SetImage(signatureImage, imageProfile);
            }
            if (backgroundImage != null)
            {
                profile.SetBackground(backgroundImage);
            }
            bool isPlaceAll = Publib._attemptConvertBool(inforSignature.isPlaceAll);
            identifier1 = Publib._getValueToString(inforSignature.positionIdentifier);
            pageNo1 = Publib._getValueToString(inforSignature.pageNo);
            rectangleOffset1 = Publib._getValueToString(inforSignature.rectangleOffset);
            rectangleSize1 = Publib._getValueToString(inforSignature.rectangleSize);
            coordinate = Publib._getValueToString(inforSignature.coorDinate);
            bool moreSignaturePosition = Publib._attemptConvertBool(inforSignature.moreSignaturePosition);
            fontsize = Publib._attemptConvertFloat(inforSignature.fontsize);
            lineSpacing = Publib._attemptConvertFloat(inforSignature.lineSpacing);
            int fontFamily = Publib._attemptConvertInt(inforSignature.fontFamily);
            int textAlignment = Publib._attemptConvertInt(inforSignature.textAlignment);
            int textColor = Publib._attemptConvertInt(inforSignature.textColor);
            // Codes outside an array fall back: font 9 gives D_Times, alignment -1 gives
            // ALIGN_LEFT, color 13 gives BLACK. Example: fontFamily 4, textAlignment 2 and
            // textColor 5 give D_Verdana, ALIGN_CENTER and RED.
            DefaultFont font = fontFamily >= 0 && fontFamily < fonts.Length ? fonts[fontFamily] : DefaultFont.D_Times;
            TextAlignment ali = textAlignment >= 0 && textAlignment < alis.Length ? alis[textAlignment] : TextAlignment.ALIGN_LEFT;
            DefaultColor color = textColor >= 0 && textColor < cors.Length ? cors[textColor] : DefaultColor.BLACK;
            
            if (visibleSignature)
            {
                // A non-empty identifier list blocks the coordinate list and the single fields
                // even if filtering then leaves no entries, in which case no placement is made at
                // all. The coordinate branch behaves the same way toward the single fields.
                if (positionIdentifier != null && positionIdentifier.Count > 0)
                {
                    // Keeps only entries whose page and identifier both read as non-empty. The
                    // shared rectangleOffset1 and rectangleSize1 apply to every kept entry.
                    positionIdentifier = positionIdentifier.Where(p => Publib._getValueToString(p.page) != "" && Publib._getValueToString(p.identifier) != "").ToList();
                    if (positionIdentifier.Count > 0)
                    {
                        for (int i = 0; i < positionIdentifier.Count; i++)
                        {
                            // The first kept entry sets the main signature, and each later one is
                            // added as an extra text-anchored position. Example: of three entries,
                            // the second has an empty identifier, so two remain. The first is
                            // placed, the third is added, and isArrayPositionIdentifier ends true.
                            if (i == 0)
                            {
                                // An entry can pass the filter with a whitespace-only page. Such
                                // an entry takes the overload without a page.
                                if (positionIdentifier[i].page.Trim() != "")
                                {
                                    profile.SetVisibleSignature(positionIdentifier[i].page, rectangleOffset1, rectangleSize1, positionIdentifier[i].identifier);
                                }
                                else
                                {
                                    profile.SetVisibleSignature(rectangleOffset1, rectangleSize1, positionIdentifier[i].identifier);
                                }
                            }
                            else
                            {
                                profile.isArrayPositionIdentifier = true;
                                profile.AddMoreSignaturePositionText(positionIdentifier[i].page, rectangleOffset1, rectangleSize1, positionIdentifier[i].identifier);
                            }
                        }
                    }
                }
                else if (positionCoorDinate != null && positionCoorDinate.Count > 0)
                {
                    // Keeps only entries whose page and coordinate both read as non-empty. Extra
                    // coordinate positions leave isArrayPositionIdentifier false.
                    positionCoorDinate = positionCoorDinate.Where(p => Publib._getValueToString(p.page) != "" && Publib._getValueToString(p.coorDinate) != "").ToList();
                    if (positionCoorDinate.Count > 0)
                    {
                        for (int i = 0; i < positionCoorDinate.Count; i++)
                        {
                            if (i == 0)
                            {
                                if (positionCoorDinate[i].page.Trim() != "")
                                {
                                    profile.SetVisibleSignature(positionCoorDinate[i].page, positionCoorDinate[i].coorDinate);
                                }
                                else
                                {
                                    // A whitespace-only page falls back to page "1" here, unlike
                                    // the identifier branch.
                                    profile.SetVisibleSignature("1", positionCoorDinate[i].coorDinate);
                                }
                            }
                            else
                            {
                                profile.AddMoreSignaturePosition(positionCoorDinate[i].page, positionCoorDinate[i].coorDinate);
                            }
                        }
                    }
                }
                else
                {
                    if (identifier1.Trim() != "")
                    {
                        if (pageNo1.Trim() != "")
                        {
                            profile.SetVisibleSignature(pageNo1, rectangleOffset1, rectangleSize1, identifier1);
                        }
                        else
                        {
                            // isPlaceAll is passed to a placement call only in this case: a single
                            // identifier with no page.
                            profile.SetVisibleSignature(rectangleOffset1, rectangleSize1, identifier1, isPlaceAll);
                        }
                    }
                    else
                    {
                        profile.SetVisibleSignature(pageNo1, coordinate);
                    }

                }
            }
            // Set whichever placement branch ran, including when visibleSignature is false.
            profile.isPlaceAll = isPlaceAll;
            profile.SetFont(font, fontsize, lineSpacing, ali, color);
            string textContent = "";

            showReason = Publib._attemptConvertBool(inforSignature.showReason);
            signReason = Publib._getValueToString(inforSignature.signReason);
            signReasonPrefix = Publib._getValueToString(inforSignature.signReasonPrefix);
            signerInfoPrefix = Publib._getValueToString(inforSignature.signerInfoPrefix);
            bool showSignerInf = Publib._attemptConvertBool(inforSignature.showSignerInfo);
            showDatetime = Publib._attemptConvertBool(inforSignature.showDatetime);
            datetimePrefix = Publib._getValueToString(inforSignature.datetimePrefix);
            SignTime = Publib._convertToDataTime(Publib._getValueToString(inforSignature.signTime));
            formatTime = Publib._getValueToString(inforSignature.formatTime);
            showLocation = Publib._attemptConvertBool(inforSignature.showLocation);
            locationPrefix = Publib._getValueToString(inforSignature.locationPrefix);
            location = Publib._getValueToString(inforSignature.location);
            showEmail = Publib._attemptConvertBool(inforSignature.showEmail);
            emailPrefix = Publib._getValueToString(inforSignature.emailPrefix);
            showSignIcon = Publib._attemptConvertBool(inforSignature.showSignIcon);
            // Decoded only when the field is non-null. It is used only when listSignIcon is null
            // or empty.
            if (inforSignature.signIcon != null)
            {
                signIcon = Convert.FromBase64String(Publib._getValueToString(inforSignature.signIcon));
            }
            signIconPositon = Publib._getValueToString(inforSignature.signIconPositon);

            if (showReason)
            {
                profile.SetReason(signReason);
                // As in the HSM path, the reason prefix is followed directly by the token, with no
                // colon.
                textContent = textContent + signReasonPrefix + "{reason}\n";
            }
            // Builds 'prefix: addition {signby}' and leaves out the prefix part or the addition
            // part when it is empty. Example: prefix 'Signer' and addition 'Director' give
            // 'Signer: Director {signby}'. With both empty the line is just '{signby}'.
            if (showSignerInf)
            {
                if (signerInfoPrefix != "")
                {
                    textContent = textContent + signerInfoPrefix + ": ";
                }
                if (Publib._getValueToString(inforSignature.additionSignerInfo) != "")
                {
                    textContent = textContent + Publib._getValueToString(inforSignature.additionSignerInfo) + " ";
                }
                textContent = textContent + "{signby}" + "\n";
            }
            if (showDatetime)
            {
                profile.SetSigningTime(SignTime, formatTime);
                // A blank prefix gives just the token, without the leading ': ' that
                // setDisplaySignatureHSM writes.
                if (datetimePrefix != "")
                {
                    textContent = textContent + datetimePrefix + ": {date}" + "\n";
                }
                else
                {
                    textContent = textContent + "{date}" + "\n";
                }

            }
            if (showLocation)
            {
                profile.SetLocation(location);
                if (locationPrefix != "")
                {
                    textContent = textContent + locationPrefix + ": {location}" + "\n";
                }
                else
                {
                    textContent = textContent + "{location}" + "\n";
                }
            }
            if (showEmail)
            {
                if (emailPrefix != "")
                {
                    textContent = textContent + emailPrefix + ": {email}" + "\n";
                }
                else
                {
                    textContent = textContent + "{email}" + "\n";
                }

            }
            // Removes only the final newline, so the template has no trailing blank line.
            textContent = textContent.TrimEnd('\n');
            profile.SetTextContent(textContent);
            if (showSignIcon)
            {
                // A non-empty list replaces the single icon fields. If filtering removes every
                // entry, no icon is added and the single icon is not used either.
                if (listSignIcon != null && listSignIcon.Count > 0)
                {
                    listSignIcon = listSignIcon.Where(p => Publib._getValueToString(p.signIcon) != "" && Publib._getValueToString(p.signIconPositon) != "").ToList();
                    if (listSignIcon.Count > 0)
                    {
                        for (int i = 0; i < listSignIcon.Count; i++)
                        {
                            // Each icon is decoded inside the loop, so a bad Base64 entry throws
                            // after earlier icons have already been added.
                            byte[] sigIcon = Convert.FromBase64String(Publib._getValueToString(listSignIcon[i].signIcon));                        
                            profile.AddLayer0Icon(sigIcon, listSignIcon[i].signIconPositon);
                        }
                    }
                }
                else
                {
                    profile.AddLayer0Icon(signIcon, signIconPositon);
                }
            }
        }
    }
    
}
