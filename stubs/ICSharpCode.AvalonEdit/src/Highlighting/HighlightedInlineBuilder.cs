// Stand-in for ICSharpCode.AvalonEdit.Highlighting.HighlightedInlineBuilder: turns a line of text and its coloured ranges into WPF runs (for printing).
using System.Collections.Generic;
using System.Windows.Documents;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public sealed class HighlightedInlineBuilder
    {
        private readonly string text;
        private readonly HighlightingColor[] colors;

        public HighlightedInlineBuilder(string text)
        {
            this.text = text ?? string.Empty;
            colors = new HighlightingColor[this.text.Length];
        }

        /// <summary>Colours the range; offsets are relative to the text, and the part outside it is ignored.</summary>
        public void SetHighlighting(int offset, int length, HighlightingColor color)
        {
            for (int i = System.Math.Max(0, offset); i < offset + length && i < colors.Length; i++)
                colors[i] = color;
        }

        /// <summary>One run per stretch of one colour.</summary>
        public Run[] CreateRuns()
        {
            var runs = new List<Run>();
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
            {
                if (i < text.Length && colors[i] == colors[start]) continue;
                var run = new Run(text.Substring(start, i - start));
                if (colors[start] != null && colors[start].Foreground != null) run.Foreground = colors[start].Foreground;
                runs.Add(run);
                start = i;
            }
            return runs.ToArray();
        }
    }
}
