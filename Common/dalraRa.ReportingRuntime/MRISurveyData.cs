using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>The survey (MRI) data the segmentation study chapters offer: its question groups.</summary>
    public interface IMRIDataProvider
    {
        string[] Groups { get; }
    }

    /// <summary>
    /// The survey (MRI) data that ships with the extension (Survey/MRISurvey.txt beside it): question
    /// groups and their questions, each with the share (%) of all adults who answer yes and the
    /// share in each segment. Survey data that can't be read is a BAException.
    /// </summary>
    public class MRISurveyData : IMRIDataProvider
    {
        /// <summary>One survey question: its group, text and shares.</summary>
        public class Question
        {
            public string Group;
            public string Text;
            public double Overall;
            public Dictionary<string, double> BySegment = new Dictionary<string, double>();

            /// <summary>The share (%) in the segment; the overall share for a segment the survey lacks.</summary>
            public double ShareIn(string segment)
            {
                double share;
                return BySegment.TryGetValue(segment ?? "", out share) ? share : Overall;
            }
        }

        private static readonly string s_dataFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(MRISurveyData).Assembly.CodeBase).LocalPath), "Survey", "MRISurvey.txt");

        private readonly List<string> m_groups = new List<string>();
        private readonly List<Question> m_questions = new List<Question>();

        /// <summary>The survey data file.</summary>
        public static string DataFile
        {
            get { return s_dataFile; }
        }

        public MRISurveyData() : this(false)
        {
        }

        /// <summary>Reads the survey's groups, and with readQuestions their questions too.</summary>
        public MRISurveyData(bool readQuestions)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(DataFile);
            }
            catch (Exception ex)
            {
                throw new BAException("The survey data " + DataFile + " can't be read: " + ex.Message, ex);
            }
            string group = null;
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("["))
                {
                    group = line.Trim().TrimStart('[').TrimEnd(']');
                    m_groups.Add(group);
                    continue;
                }
                if (!readQuestions)
                    continue;
                string[] parts = line.Split('\t');
                if (group == null || parts.Length < 2)
                    throw new BAException("The survey data " + DataFile + " has a bad line: " + line);
                Question question = new Question { Group = group, Text = parts[0].Trim(), Overall = double.Parse(parts[1], CultureInfo.InvariantCulture) };
                if (parts.Length > 2)
                {
                    foreach (string pair in parts[2].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] codeShare = pair.Split('=');
                        question.BySegment[codeShare[0].Trim()] = double.Parse(codeShare[1], CultureInfo.InvariantCulture);
                    }
                }
                m_questions.Add(question);
            }
        }

        public string[] Groups
        {
            get { return m_groups.ToArray(); }
        }

        /// <summary>The questions (when read).</summary>
        public List<Question> Questions
        {
            get { return m_questions; }
        }
    }
}
