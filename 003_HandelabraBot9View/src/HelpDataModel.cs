/*
 * Builds the help contents from JSON. The root's "sections" array holds sections with "id",
 * "title" and "pages", and each page has "id", "title" and a numeric "atlas". Pages flagged
 * standaloneOnly true are left out. Each page links back to its section. HelpDataModel uses that
 * link to step forward or back through pages, crossing into the neighbouring section and wrapping
 * between the last section and the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

namespace Handelabra.Bot9.View
{

    public class HelpDataModel
    {
        [NonSerialized]
        private List<HelpSection> _sections = new List<HelpSection>();
        
        /// <summary>
        /// An exception while parsing is logged, not thrown. The model keeps the sections added
        /// before the failure, possibly none.
        /// </summary>
        public HelpDataModel(string jsonText)
        {
            try {
                JSONObject root = JSONObject.Parse(jsonText);
                JSONArray sections = root.GetArray("sections");
                foreach(JSONValue j in sections)
                {
                    HelpSection s = new HelpSection(j.Obj);
                    _sections.Add(s);
                }
            } catch(Exception exc) {
                Debug.LogException(exc);
            }
        }

        public IEnumerable<HelpSection> Sections
        {
            get
            {
                return _sections;
            }
        }

        /// <summary>
        /// From the last page of a section it moves to the first page of the next section. For a
        /// section of 4 pages, index 3 leads to the next section's first page, and past the last
        /// section it wraps to the first. The section reached must have a page, since First throws
        /// on an empty sequence.
        /// </summary>
        public HelpPage FindNextPage(HelpPage page)
        {
            int pageIndex = page.Section.Pages.IndexOf(page).Value;
            if(pageIndex == page.Section.Pages.Count() - 1)
            {
                HelpSection nextSection = FindNextSection(page.Section);
                return nextSection.Pages.First();
            }
            return page.Section.Pages.ElementAt(pageIndex + 1);
        }

        /// <summary>
        /// Mirrors FindNextPage: from index 0 it moves to the last page of the previous section,
        /// wrapping from the first section to the last.
        /// </summary>
        public HelpPage FindPreviousPage(HelpPage page)
        {
            int pageIndex = page.Section.Pages.IndexOf(page).Value;
            if(pageIndex == 0)
            {
                HelpSection previousSection = FindPreviousSection(page.Section);
                return previousSection.Pages.Last();
            }
            return page.Section.Pages.ElementAt(pageIndex - 1);
        }

        public HelpSection FindNextSection(HelpSection section)
        {
            // With 3 sections, index 2 gives 3, which wraps to 0. A section not in the list gives
            // -1 + 1 = 0, the first section.
            int sectionIndex = _sections.IndexOf(section) + 1;
            if(sectionIndex >= _sections.Count())
            {
                sectionIndex = 0;
            }
            return _sections.ElementAt(sectionIndex);
        }

        public HelpSection FindPreviousSection(HelpSection section)
        {
            // Index 0 gives -1, which wraps to the last section. A section not in the list gives
            // -2, which also becomes the last section.
            int sectionIndex = _sections.IndexOf(section) - 1;
            if(sectionIndex < 0)
            {
                sectionIndex = _sections.Count() - 1;
            }
            return _sections.ElementAt(sectionIndex);
        }
    }

    public class HelpSection
    {
        private List<HelpPage> _pages = new List<HelpPage>();

        public HelpSection(JSONObject jsonObject)
        {
            Identifier = jsonObject.GetString("id");
            Title = jsonObject.GetString("title");
            JSONArray pages = jsonObject.GetArray("pages");
            foreach(JSONValue o in pages)
            {
                bool shouldInclude = true;
                // A page without the standaloneOnly key is included.
                if(o.Obj.ContainsKey("standaloneOnly") && o.Obj.GetBoolean("standaloneOnly"))
                {
                    shouldInclude = false;

                }
                if(shouldInclude)
                {
                    HelpPage p = new HelpPage(o.Obj, this);
                    _pages.Add(p);
                }
            }
        }
        
        public string Identifier { get; private set; }
        public string Title { get; private set; }

        public IEnumerable<HelpPage> Pages
        {
            get
            {
                return _pages;
            }
        }
    }

    public class HelpPage
    {
        public HelpPage(JSONObject jsonObject, HelpSection section)
        {
            Identifier = jsonObject.GetString("id");
            Title = jsonObject.GetString("title");
            Section = section;
            // The JSON number is truncated to an int, so 2.9 becomes 2.
            AtlasIndex = (int)jsonObject.GetNumber("atlas");
        }

        public string Identifier { get; private set; }
        public string Title { get; private set; }
        public HelpSection Section { get; private set; }
        public int AtlasIndex { get; private set; }
    }
}
