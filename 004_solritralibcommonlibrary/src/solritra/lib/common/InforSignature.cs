/*
 * Holds the settings for one signature: whether and where it is visible, which text lines (signer,
 * date, reason, location, email) appear and with what prefixes, text layout codes, an icon,
 * per-page position lists and XML signature element names. Every setting is a nullable property,
 * so null means "not given". The bool constructor fills a fixed set of defaults when passed true.
 * The copy constructor takes another instance and replaces each null setting with a default while
 * keeping any value that was set. Settings that arrive partly filled can be passed through the
 * copy constructor to fill most gaps with defaults.
 */
using System.Collections.Generic;
using solritra.lib.common.library;

namespace solritra.lib.common
{
    public class InforSignature
    {        
        /// <summary>
        /// Leaves every property null. Nothing is defaulted until properties are set or the
        /// instance is passed through the copy constructor.
        /// </summary>
        public InforSignature()
        {
        }

        /// <summary>
        /// With true it assigns the default set. With false it acts like the parameterless
        /// constructor and leaves everything null. Even with true, properties it never touches stay
        /// null: signatureImage, backgroundImage, positionIdentifier, certificates, the three lists
        /// and all XML fields.
        /// </summary>
        public InforSignature(bool isDefault)
        {
            if (isDefault) {
                visibleSignature = true;

                // Placement, target page and coordinate are all text. pageNo is the string "1",
                // not a number, and an empty coorDinate is stored as given.
                sigImagePosition = "IMAGE_BOTTOM";
                pageNo = "1";
                coorDinate = "";

                // Each optional text line pairs a show flag with a literal prefix label.
                showSignerInfo = true;
                signerInfoPrefix = "Ký bởi";

                showDatetime = true;
                datetimePrefix = "Ngày ký";
                signTime = "";
                // formatTime is a .NET custom date pattern: two-digit day, two-digit month,
                // four-digit year, separated by slashes.
                formatTime = "dd/MM/yyyy";

                showReason = true;
                signReasonPrefix = "";
                additionSignerInfo = "";
                // signReason gets a fixed default while its prefix and additionSignerInfo start
                // empty.
                signReason = "Signature Valid";

                showLocation = false;
                locationPrefix = "Nơi ký";
                // Here location defaults to a fixed place name even though showLocation is false.
                // The copy constructor falls back to an empty location instead, so the two paths
                // give different results when location is null.
                location = "Hà Nội";

                showEmail = false;
                emailPrefix = "Email";
                // Phần thiết lập kích thước
                rectangleOffset = "-60,-85";
                // Offset and size are kept as comma-separated number pairs in a string. This class
                // never parses or validates them, so a malformed pair is stored as is.
                rectangleSize = "200,65";

                moreSignaturePosition = false;
                // Font family, alignment and color are numeric codes held in float? properties.
                // This class attaches no meaning to the codes and checks no range.
                fontFamily = 3;
                fontsize = 9;
                // Line spacing goes through Publib._attemptConvertFloat instead of a float
                // literal. The copy constructor uses the same call for its fallback.
                lineSpacing = Publib._attemptConvertFloat(1.5);
                textAlignment = 0;
                textColor = 5;

                showSignIcon = true;
                isPlaceAll = false;

                // The default icon is a long base64 text literal repeated verbatim in the copy
                // constructor, so changing the default means editing both places.
                signIcon = "iVBORw0KGgoAAAANSUhEUgAAAEYAAABGCAYAAABxLuKEAAAACXBIWXMAAAsTAAALEwEAmpwYAAAF+mlUWHRYTUw6Y29tLmFkb2JlLnhtcAAAAAAAPD94cGFja2V0IGJlZ2luPSLvu78iIGlkPSJXNU0wTXBDZWhpSHpyZVN6TlRjemtjOWQiPz4gPHg6eG1wbWV0YSB4bWxuczp4PSJhZG9iZTpuczptZXRhLyIgeDp4bXB0az0iQWRvYmUgWE1QIENvcmUgNS42LWMxNDIgNzkuMTYwOTI0LCAyMDE3LzA3LzEzLTAxOjA2OjM5ICAgICAgICAiPiA8cmRmOlJERiB4bWxuczpyZGY9Imh0dHA6Ly93d3cudzMub3JnLzE5OTkvMDIvMjItcmRmLXN5bnRheC1ucyMiPiA8cmRmOkRlc2NyaXB0aW9uIHJkZjphYm91dD0iIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtbG5zOmRjPSJodHRwOi8vcHVybC5vcmcvZGMvZWxlbWVudHMvMS4xLyIgeG1sbnM6cGhvdG9zaG9wPSJodHRwOi8vbnMuYWRvYmUuY29tL3Bob3Rvc2hvcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RFdnQ9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZUV2ZW50IyIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ0MgMjAxOCAoV2luZG93cykiIHhtcDpDcmVhdGVEYXRlPSIyMDE5LTEwLTI4VDE1OjMwOjEzKzA3OjAwIiB4bXA6TW9kaWZ5RGF0ZT0iMjAxOS0xMC0yOFQxNzowNjoxMSswNzowMCIgeG1wOk1ldGFkYXRhRGF0ZT0iMjAxOS0xMC0yOFQxNzowNjoxMSswNzowMCIgZGM6Zm9ybWF0PSJpbWFnZS9wbmciIHBob3Rvc2hvcDpDb2xvck1vZGU9IjMiIHBob3Rvc2hvcDpJQ0NQcm9maWxlPSJzUkdCIElFQzYxOTY2LTIuMSIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDpmMzU5NGViMi03M2VjLTIzNDItOTY3Zi1jYTE2OTczNjBjN2IiIHhtcE1NOkRvY3VtZW50SUQ9ImFkb2JlOmRvY2lkOnBob3Rvc2hvcDo0MDRiNGM5Yy1mNGEyLTQ1NGUtYjYwYS05OWQ4NzA0NDZjZTgiIHhtcE1NOk9yaWdpbmFsRG9jdW1lbnRJRD0ieG1wLmRpZDo1YzhmZjU4Ny1jNGRlLTczNDYtODdmZC1lN2NiYWZiZjliZTQiPiA8eG1wTU06SGlzdG9yeT4gPHJkZjpTZXE+IDxyZGY6bGkgc3RFdnQ6YWN0aW9uPSJjcmVhdGVkIiBzdEV2dDppbnN0YW5jZUlEPSJ4bXAuaWlkOjVjOGZmNTg3LWM0ZGUtNzM0Ni04N2ZkLWU3Y2JhZmJmOWJlNCIgc3RFdnQ6d2hlbj0iMjAxOS0xMC0yOFQxNTozMDoxMyswNzowMCIgc3RFdnQ6c29mdHdhcmVBZ2VudD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTggKFdpbmRvd3MpIi8+IDxyZGY6bGkgc3RFdnQ6YWN0aW9uPSJzYXZlZCIgc3RFdnQ6aW5zdGFuY2VJRD0ieG1wLmlpZDpmMzU5NGViMi03M2VjLTIzNDItOTY3Zi1jYTE2OTczNjBjN2IiIHN0RXZ0OndoZW49IjIwMTktMTAtMjhUMTc6MDY6MTErMDc6MDAiIHN0RXZ0OnNvZnR3YXJlQWdlbnQ9IkFkb2JlIFBob3Rvc2hvcCBDQyAyMDE4IChXaW5kb3dzKSIgc3RFdnQ6Y2hhbmdlZD0iLyIvPiA8L3JkZjpTZXE+IDwveG1wTU06SGlzdG9yeT4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz4Qu0cIAAAEbklEQVR4nO2cy28VVRjAf0BNEF9Vg02KukCMSEy9oVKKFqrxkePCVIgbk9kYUinxDzAkJLryH3ChVkJcTIxLwsIcRRBtfYAElIWmQDTEN0Rehp2kLr7bMMydc+98Z859dn5JFzP3fOec/vKdmfO4uUvm5+cpqWVpuzvQqZRiHJRiHJRiHJRiHJRiHJRiHJRiHPQVrcDYKEQ/2oY1ceb9MmMcLDYxdwC7gI+Bz4A3jI0GswouJjHvAJeAt4DngaeBN4HfjY2m04UXi5jHgKk6n08aG61P3lgMYirAdznKvZ686HUxFeBEzrKbkxe9LKZCfikAK5MXvSpmHXBMGfN18qIXxaxFpCxTxs0kLwrPfDuMtcBJ4CZl3BFr4t3JG72UMQ8CR9BLOQE8m77ZKxmzBvgBuFkZNwc8aU38b/qDXsiYNcjw0Uo5BWyyJr6S9WG3i1mNDB+fTHkcuOgq0M1D6X7gOLIw1DAHbAH+qVeoWzPmAeAoeilnkEw516hgN4pZhUzGBpRxp5BMuZCncLcNpVXI63Vlo4Ip/gLGgPN5A7opYwaBb9BL+QXZdsgtBbonYwaAb4H7lHELmfKHtsFuyJhBZO2jlfIrssJWS4HOFzMIfA7cq4z7E3gC+Nu34U4eSncBXyKvZg3ngBHgtyKNO8UYG61GdrX6gFlr4rkiDSkZAL5AL+UC8qAtJAUcYoyNPgReTt3bB7xkTXytaKMN6EeGz0PKuMvAeuTZUpiaZ4yx0QFSUqq8CJw0Nro7RMMO7kRmtA8r464iUs6G6sgNYoyNXgOeqVN+HXDI2Kg/VAcS3AMcQvZVNFwGhoCfQ3YmnTFbc8QMATPGRrcH7MdtwEHk9arhCrCBwFKgVszmzFK1PILIWR6gD/3AbLVODf8Bo8DpAH2oIS3mjCJ2CJmiF5FzC3KGPKSMuwo8CvxUoO26pMXMKuMr1RjtPiuIlFlg2CN2C/CjR1xu0mJ2I+sLDcPAV8AKRcytyOStomzrWrW948o4NTeIsSY+D7zgUc8G5I2SZ1itAD5FXq9aRmiBFMiYx1gTHwM2etS1kcbDqg+ZvG3yqL8lmbJA5iLSmvgo8J5HfcPIEMk6BVyOZNWIZ70tkwJ1VtfWxFNAzRdqcjBK9kP8APmnA0nepcVSoMG2gzXxDqRjWka5fha8FMmiMY96xoGdHnGFabgfY028E3jKo+4x4DDwCX6ZMo4IbQu5NqqsiQ9Tfw3lYrxAXNukgGIHz5r4IH7/pJa2SwHl1mZVzp4m9QXkTdh2KeCx52tNPAm834S+PEf9b1a2FK/NcGviVwkrZxp5nXcM3qcEVTkTAfowAewIUE9QCh2fWBPvx2+GvMAEsL9IH5pFiHOlKfweyFvpUCkQ7sBtEtirKL8H2Beo7aYQ8iRyO/BBjnLTiMiOJvQR7SvUz5y9dOCDNotmHNFuB94GtnF9jTQDfESTtyND0qyz6++rf11Lp3/boW0sKX8NJJsyYxyUYhyUYhyUYhyUYhyUYhyUYhz8D5KEz6pyCDy3AAAAAElFTkSuQmCC";
                // Icon position is four comma-separated numbers in one string, stored unparsed.
                signIconPositon = "5,5,55,45";
            }
        }
        /// <summary>
        /// constructor ký visible
        /// </summary>
        /// <param name="inforSignature"></param>
        public InforSignature(InforSignature inforSignature)
        {
            // Nullable flags are tested with HasValue, so an explicit false survives and only null
            // takes the default. For example, showReason null becomes true, while showLocation
            // false stays false. A null inforSignature argument throws NullReferenceException on
            // this first member access.
            visibleSignature = inforSignature.visibleSignature.HasValue ? inforSignature.visibleSignature : true;
           
            // String settings fall back only on null. An empty string counts as given, so a source
            // signReason of "" stays empty rather than becoming Signature Valid.
            sigImagePosition = inforSignature.sigImagePosition != null ? inforSignature.sigImagePosition : "IMAGE_BOTTOM";
            // These two fall back to null, so each is copied unchanged whether set or not.
            backgroundImage = inforSignature.backgroundImage != null ? inforSignature.backgroundImage : null;
            signatureImage = inforSignature.signatureImage != null ? inforSignature.signatureImage : null;
            pageNo = inforSignature.pageNo != null ? inforSignature.pageNo : "1";
            coorDinate = inforSignature.coorDinate != null ? inforSignature.coorDinate : "";

            showSignerInfo = inforSignature.showSignerInfo.HasValue ? inforSignature.showSignerInfo : true;
            signerInfoPrefix = inforSignature.signerInfoPrefix != null ? inforSignature.signerInfoPrefix : "Ký bởi";
            additionSignerInfo = inforSignature.additionSignerInfo != null ? inforSignature.additionSignerInfo : "";

            // The date settings fall back to the same values the bool constructor uses: an empty
            // signTime and the dd/MM/yyyy pattern.
            showDatetime = inforSignature.showDatetime.HasValue ? inforSignature.showDatetime : true;
            datetimePrefix = inforSignature.datetimePrefix != null ? inforSignature.datetimePrefix : "Ngày ký";
            signTime = inforSignature.signTime != null ? inforSignature.signTime : "";
            formatTime = inforSignature.formatTime != null ? inforSignature.formatTime : "dd/MM/yyyy";

            showReason = inforSignature.showReason.HasValue ? inforSignature.showReason : true;
            signReasonPrefix = inforSignature.signReasonPrefix != null ? inforSignature.signReasonPrefix : "";
            signReason = inforSignature.signReason != null ? inforSignature.signReason : "Signature Valid";

            showLocation = inforSignature.showLocation.HasValue ? inforSignature.showLocation : false;
            locationPrefix = inforSignature.locationPrefix != null ? inforSignature.locationPrefix : "Nơi ký";
            // Unlike the bool constructor, a missing location becomes an empty string here.
            location = inforSignature.location != null ? inforSignature.location : "";

            showEmail = inforSignature.showEmail.HasValue ? inforSignature.showEmail : false;
            emailPrefix = inforSignature.emailPrefix != null ? inforSignature.emailPrefix : "Email";

            // Layout falls back to the same offset and size pairs as the bool constructor when the
            // source leaves them null.
            rectangleOffset = inforSignature.rectangleOffset != null ? inforSignature.rectangleOffset : "-60,-85";
            rectangleSize = inforSignature.rectangleSize != null ? inforSignature.rectangleSize : "200,65";

            moreSignaturePosition = inforSignature.moreSignaturePosition.HasValue ? inforSignature.moreSignaturePosition : false;
            fontFamily = inforSignature.fontFamily.HasValue ? inforSignature.fontFamily : 3;
            fontsize = inforSignature.fontsize.HasValue ? inforSignature.fontsize : 9;
            // The fallback spacing comes from the same Publib._attemptConvertFloat call as in the
            // bool constructor.
            lineSpacing = inforSignature.lineSpacing.HasValue ? inforSignature.lineSpacing : Publib._attemptConvertFloat(1.5  );
            textAlignment = inforSignature.textAlignment.HasValue ? inforSignature.textAlignment : 0;
            textColor = inforSignature.textColor.HasValue ? inforSignature.textColor : 5;

            showSignIcon = inforSignature.showSignIcon.HasValue ? inforSignature.showSignIcon : true;
            isPlaceAll = inforSignature.isPlaceAll.HasValue ? inforSignature.isPlaceAll : false;
            signIcon = inforSignature.signIcon != null ? inforSignature.signIcon : "iVBORw0KGgoAAAANSUhEUgAAAEYAAABGCAYAAABxLuKEAAAACXBIWXMAAAsTAAALEwEAmpwYAAAF+mlUWHRYTUw6Y29tLmFkb2JlLnhtcAAAAAAAPD94cGFja2V0IGJlZ2luPSLvu78iIGlkPSJXNU0wTXBDZWhpSHpyZVN6TlRjemtjOWQiPz4gPHg6eG1wbWV0YSB4bWxuczp4PSJhZG9iZTpuczptZXRhLyIgeDp4bXB0az0iQWRvYmUgWE1QIENvcmUgNS42LWMxNDIgNzkuMTYwOTI0LCAyMDE3LzA3LzEzLTAxOjA2OjM5ICAgICAgICAiPiA8cmRmOlJERiB4bWxuczpyZGY9Imh0dHA6Ly93d3cudzMub3JnLzE5OTkvMDIvMjItcmRmLXN5bnRheC1ucyMiPiA8cmRmOkRlc2NyaXB0aW9uIHJkZjphYm91dD0iIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtbG5zOmRjPSJodHRwOi8vcHVybC5vcmcvZGMvZWxlbWVudHMvMS4xLyIgeG1sbnM6cGhvdG9zaG9wPSJodHRwOi8vbnMuYWRvYmUuY29tL3Bob3Rvc2hvcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RFdnQ9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZUV2ZW50IyIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ0MgMjAxOCAoV2luZG93cykiIHhtcDpDcmVhdGVEYXRlPSIyMDE5LTEwLTI4VDE1OjMwOjEzKzA3OjAwIiB4bXA6TW9kaWZ5RGF0ZT0iMjAxOS0xMC0yOFQxNzowNjoxMSswNzowMCIgeG1wOk1ldGFkYXRhRGF0ZT0iMjAxOS0xMC0yOFQxNzowNjoxMSswNzowMCIgZGM6Zm9ybWF0PSJpbWFnZS9wbmciIHBob3Rvc2hvcDpDb2xvck1vZGU9IjMiIHBob3Rvc2hvcDpJQ0NQcm9maWxlPSJzUkdCIElFQzYxOTY2LTIuMSIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDpmMzU5NGViMi03M2VjLTIzNDItOTY3Zi1jYTE2OTczNjBjN2IiIHhtcE1NOkRvY3VtZW50SUQ9ImFkb2JlOmRvY2lkOnBob3Rvc2hvcDo0MDRiNGM5Yy1mNGEyLTQ1NGUtYjYwYS05OWQ4NzA0NDZjZTgiIHhtcE1NOk9yaWdpbmFsRG9jdW1lbnRJRD0ieG1wLmRpZDo1YzhmZjU4Ny1jNGRlLTczNDYtODdmZC1lN2NiYWZiZjliZTQiPiA8eG1wTU06SGlzdG9yeT4gPHJkZjpTZXE+IDxyZGY6bGkgc3RFdnQ6YWN0aW9uPSJjcmVhdGVkIiBzdEV2dDppbnN0YW5jZUlEPSJ4bXAuaWlkOjVjOGZmNTg3LWM0ZGUtNzM0Ni04N2ZkLWU3Y2JhZmJmOWJlNCIgc3RFdnQ6d2hlbj0iMjAxOS0xMC0yOFQxNTozMDoxMyswNzowMCIgc3RFdnQ6c29mdHdhcmVBZ2VudD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTggKFdpbmRvd3MpIi8+IDxyZGY6bGkgc3RFdnQ6YWN0aW9uPSJzYXZlZCIgc3RFdnQ6aW5zdGFuY2VJRD0ieG1wLmlpZDpmMzU5NGViMi03M2VjLTIzNDItOTY3Zi1jYTE2OTczNjBjN2IiIHN0RXZ0OndoZW49IjIwMTktMTAtMjhUMTc6MDY6MTErMDc6MDAiIHN0RXZ0OnNvZnR3YXJlQWdlbnQ9IkFkb2JlIFBob3Rvc2hvcCBDQyAyMDE4IChXaW5kb3dzKSIgc3RFdnQ6Y2hhbmdlZD0iLyIvPiA8L3JkZjpTZXE+IDwveG1wTU06SGlzdG9yeT4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz4Qu0cIAAAEbklEQVR4nO2cy28VVRjAf0BNEF9Vg02KukCMSEy9oVKKFqrxkePCVIgbk9kYUinxDzAkJLryH3ChVkJcTIxLwsIcRRBtfYAElIWmQDTEN0Rehp2kLr7bMMydc+98Z859dn5JFzP3fOec/vKdmfO4uUvm5+cpqWVpuzvQqZRiHJRiHJRiHJRiHJRiHJRiHJRiHPQVrcDYKEQ/2oY1ceb9MmMcLDYxdwC7gI+Bz4A3jI0GswouJjHvAJeAt4DngaeBN4HfjY2m04UXi5jHgKk6n08aG61P3lgMYirAdznKvZ686HUxFeBEzrKbkxe9LKZCfikAK5MXvSpmHXBMGfN18qIXxaxFpCxTxs0kLwrPfDuMtcBJ4CZl3BFr4t3JG72UMQ8CR9BLOQE8m77ZKxmzBvgBuFkZNwc8aU38b/qDXsiYNcjw0Uo5BWyyJr6S9WG3i1mNDB+fTHkcuOgq0M1D6X7gOLIw1DAHbAH+qVeoWzPmAeAoeilnkEw516hgN4pZhUzGBpRxp5BMuZCncLcNpVXI63Vlo4Ip/gLGgPN5A7opYwaBb9BL+QXZdsgtBbonYwaAb4H7lHELmfKHtsFuyJhBZO2jlfIrssJWS4HOFzMIfA7cq4z7E3gC+Nu34U4eSncBXyKvZg3ngBHgtyKNO8UYG61GdrX6gFlr4rkiDSkZAL5AL+UC8qAtJAUcYoyNPgReTt3bB7xkTXytaKMN6EeGz0PKuMvAeuTZUpiaZ4yx0QFSUqq8CJw0Nro7RMMO7kRmtA8r464iUs6G6sgNYoyNXgOeqVN+HXDI2Kg/VAcS3AMcQvZVNFwGhoCfQ3YmnTFbc8QMATPGRrcH7MdtwEHk9arhCrCBwFKgVszmzFK1PILIWR6gD/3AbLVODf8Bo8DpAH2oIS3mjCJ2CJmiF5FzC3KGPKSMuwo8CvxUoO26pMXMKuMr1RjtPiuIlFlg2CN2C/CjR1xu0mJ2I+sLDcPAV8AKRcytyOStomzrWrW948o4NTeIsSY+D7zgUc8G5I2SZ1itAD5FXq9aRmiBFMiYx1gTHwM2etS1kcbDqg+ZvG3yqL8lmbJA5iLSmvgo8J5HfcPIEMk6BVyOZNWIZ70tkwJ1VtfWxFNAzRdqcjBK9kP8APmnA0nepcVSoMG2gzXxDqRjWka5fha8FMmiMY96xoGdHnGFabgfY028E3jKo+4x4DDwCX6ZMo4IbQu5NqqsiQ9Tfw3lYrxAXNukgGIHz5r4IH7/pJa2SwHl1mZVzp4m9QXkTdh2KeCx52tNPAm834S+PEf9b1a2FK/NcGviVwkrZxp5nXcM3qcEVTkTAfowAewIUE9QCh2fWBPvx2+GvMAEsL9IH5pFiHOlKfweyFvpUCkQ7sBtEtirKL8H2Beo7aYQ8iRyO/BBjnLTiMiOJvQR7SvUz5y9dOCDNotmHNFuB94GtnF9jTQDfESTtyND0qyz6++rf11Lp3/boW0sKX8NJJsyYxyUYhyUYhyUYhyUYhyUYhyUYhz8D5KEz6pyCDy3AAAAAElFTkSuQmCC";
            signIconPositon = inforSignature.signIconPositon != null ? inforSignature.signIconPositon : "5,5,55,45";
            // positionIdentifier and the XML fields are never set by the bool constructor. Here a
            // null value becomes an empty string, so a copied object has "" where a
            // default-constructed one has null.
            positionIdentifier = inforSignature.positionIdentifier != null ? inforSignature.positionIdentifier : "";
            additionSignerInfo = inforSignature.additionSignerInfo != null ? inforSignature.additionSignerInfo : "";
            // certificates is copied with no fallback, so it stays null when the source has none.
            certificates = inforSignature.certificates;
            // The lists are assigned by reference. The new object and the source share the same
            // List instances, so adding to or removing from one object's list changes the other's
            // too.
            listPositionIdentifier = inforSignature.listPositionIdentifier != null ? inforSignature.listPositionIdentifier : null;
            listPositionCoorDinate = inforSignature.listPositionCoorDinate != null ? inforSignature.listPositionCoorDinate : null;
            listSignIcon = inforSignature.listSignIcon != null ? inforSignature.listSignIcon : null;
            
            // XMLDSIG format settings
            option_xml_form = inforSignature.option_xml_form != null ? inforSignature.option_xml_form : "";
            // Each XMLDSIG name field is copied or defaulted to an empty string on its own. No
            // field is checked against the others.
            tag_signature = inforSignature.tag_signature != null ? inforSignature.tag_signature : "";
            date_sign = inforSignature.date_sign != null ? inforSignature.date_sign : "";
            tag_id = inforSignature.tag_id != null ? inforSignature.tag_id : "";
            prefix = inforSignature.prefix != null ? inforSignature.prefix : "";
            namespace_uri = inforSignature.namespace_uri != null ? inforSignature.namespace_uri : "";
            id_signature = inforSignature.id_signature != null ? inforSignature.id_signature : "";
            id_object_signature = inforSignature.id_object_signature != null ? inforSignature.id_object_signature : "";
            id_signtime_signature = inforSignature.id_signtime_signature != null ? inforSignature.id_signtime_signature : "";
        }
        /// <summary>
        /// Hien thi signature visible nếu true
        /// </summary>
        public bool? visibleSignature { get; set; }
        /// <summary>
        /// signatureImage and backgroundImage have no default in either constructor and stay null
        /// unless set.
        /// </summary>
        public string signatureImage { get; set; }
        public string backgroundImage { get; set; }
        public string sigImagePosition { get; set; }
        /// <summary>
        /// The page number is held as text, like the page members of the helper classes below.
        /// </summary>
        public string pageNo { get; set; }
        public string coorDinate { get; set; }

        public bool? showSignerInfo { get; set; }
        public string signerInfoPrefix { get; set; }
        public bool? showDatetime { get; set; }
        public string datetimePrefix { get; set; }
        public string signTime { get; set; }
        public string formatTime { get; set; }

        public bool? showReason { get; set; }
        public string signReasonPrefix { get; set; }
        public string signReason { get; set; }

        public bool? showLocation { get; set; }
        public string locationPrefix { get; set; }
        public string location { get; set; }

        public bool? showEmail { get; set; }
        public string emailPrefix { get; set; }

        public string rectangleOffset { get; set; }
        public string rectangleSize { get; set; }
        /// <summary>
        /// A single identifier string. listPositionIdentifier holds page-and-identifier pairs
        /// instead.
        /// </summary>
        public string positionIdentifier { get; set; }
        /// <summary>
        /// Both constructors default this flag to false when it is null or when the default set is
        /// applied.
        /// </summary>
        public bool? moreSignaturePosition { get; set; }

        /// <summary>
        /// Declared as float? even though the defaults are whole numbers. Any float value,
        /// including fractions or negatives, is accepted without checks.
        /// </summary>
        public float? fontFamily { get; set; }
        public float? fontsize { get; set; }
        public float? lineSpacing { get; set; }
        public float? textAlignment { get; set; }
        public float? textColor { get; set; }

        public bool? showSignIcon { get; set; }
        public string signIcon { get; set; }
        public string signIconPositon { get; set; }
        public string additionSignerInfo { get; set; }

        /// <summary>
        /// chuỗi chứng thư số được mã hóa BASE64
        /// </summary>
        public string certificates { get; set; }

        public string option_xml_form { get; set; }
        public string tag_signature { get; set; }
        public string date_sign { get; set; }
        public string tag_id { get; set; }
        public string prefix { get; set; }
        public string namespace_uri { get; set; }
        public string id_signature { get; set; }
        public string id_object_signature { get; set; }
        public string id_signtime_signature { get; set; }
        /// <summary>
        /// Defaults to false in both constructors.
        /// </summary>
        public bool? isPlaceAll { get; set; }

        /// <summary>
        /// These lists default to null, not to empty lists, so code reading them has to handle
        /// null.
        /// </summary>
        public List<PositionIdentifier> listPositionIdentifier { get; set; }
        public List<PositionCoorDinate> listPositionCoorDinate { get; set; }
        public List<SignIcon> listSignIcon { get; set; }
    }

    /// <summary>
    /// Pairs a page, held as text, with an identifier string. Instances are the items of
    /// listPositionIdentifier, and neither member has a default.
    /// </summary>
    public class PositionIdentifier
    {
        public string page { get; set; }
        public string identifier { get; set; }
    }

    /// <summary>
    /// Pairs a page with a coordinate string, the per-page form of coorDinate. Instances are the
    /// items of listPositionCoorDinate.
    /// </summary>
    public class PositionCoorDinate
    {
        public string page { get; set; }
        public string coorDinate { get; set; }
    }

    /// <summary>
    /// Pairs an icon string with its position string, the same shape as InforSignature's signIcon
    /// and signIconPositon. Instances are the items of listSignIcon, and neither member gets a
    /// default.
    /// </summary>
    public class SignIcon
    {
        public string signIcon { get; set; }
        public string signIconPositon { get; set; }
    }
}
