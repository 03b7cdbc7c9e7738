/*
 * A UI Text whose getter returns a display-ready right-to-left string. It lays out the stored text
 * with the component's own generation settings, then rejoins the wrapped lines, adding a newline
 * after each line that lacks a line break. The result then goes through RtlFix. The setter and
 * BaseText pass the raw string through.
 */
using System;
using System.Collections.Generic;
using ArabicSupport;
using RTL.Utils;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;

namespace RTL.Components
{
    [AddComponentMenu("UI/Hybrid RtlText")]
    public class HybridRtlText : Text
    {
        protected char LineEnding = '\n';
        public string BaseText
        {
            get
            {
                return base.text;
            }
        }

        public override string text
        {

            get
            {
                String originalText = base.text;
                cachedTextGenerator.Populate(originalText, GetGenerationSettings(rectTransform.rect.size));
                var lines = cachedTextGenerator.lines as List<UILineInfo>;
                if (lines == null) return null;
                String resultText = string.Empty;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i < lines.Count - 1)
                    {
                        int startIndex = lines[i].startCharIdx;
                        // Each slice runs up to the next line's start, so a text wrapped into two
                        // lines gains a newline after the first slice and its wrap point survives
                        // RtlFix.
                        int length = lines[i + 1].startCharIdx - lines[i].startCharIdx;
                        resultText += originalText.Substring(startIndex, length);
                        if (resultText.Length > 0 && resultText[resultText.Length - 1] != '\n' && resultText[resultText.Length - 1] != '\r')
                            resultText += LineEnding;
                    }
                    else
                    {
                        resultText += originalText.Substring(lines[i].startCharIdx);
                    }
                }
                return resultText.RtlFix();
            }
            set
            {
                base.text = value;
            }
        }
    }
}
